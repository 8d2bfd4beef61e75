/*
 * Keeps breadcrumb nodes as a single chain. The first appended node becomes the root, and each
 * later node is added as a child of the one appended before it.
 */
using System.Web;

namespace OpenPhotoAlbum.Controls
{
	public class AlbumSiteMapProvider : System.Web.StaticSiteMapProvider
	{
		#region //--Field

		SiteMapNode _rootNode;
		SiteMapNode _lastNode;

		#endregion

		#region SiteMapProvider Members

		public override SiteMapNode BuildSiteMap()
		{
			return _rootNode;
		}

		protected override SiteMapNode GetRootNodeCore()
		{
			return _rootNode;
		}

		#endregion

		#region StaticSiteMapProvider Members

		public override System.Web.SiteMapNode RootNode
		{
			get
			{
				return _rootNode;
			}
		}

		#endregion

		public void AppendSiteMapNode(string title, string url)
		{
			// The URL serves as both the node key and its URL, so appending the same URL twice
			// makes AddNode throw.
			SiteMapNode node = new SiteMapNode(this, url, url, title);

			if (_rootNode == null)
			{
				_rootNode = node;

				this.AddNode(node);
			}
			else
			{
				this.AddNode(node, _lastNode);
			}

			_lastNode = node;
		}

		/// <summary>
		/// Resets the chain so the next append starts a new root.
		/// </summary>
		public void ClearAllNodes()
		{
			this.Clear();

			_rootNode = null;
			_lastNode = null;
		}

	}
}
