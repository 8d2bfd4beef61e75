using System;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.Shared
{
    /// <summary>
    /// 共有アルバムでユーザごとのトップページ情報を表示するページ。
    /// </summary>
    public class Home : AlbumPage
    {
        /// <summary>
        /// アルバムページの所有者。
        /// </summary>
        private User AlbumOwner
        {
            get
            {
                // This returns null when the page is not under the Shared master page; that
                // master throws UserNotFoundException when it finds no user.
                var sharedMaster = this.Master as Shared;
                if (sharedMaster == null)
                {
                    return null;
                }

                var user = sharedMaster.User;
                if (user == null)
                {
                    return null;
                }

                return user;
            }
        }

        /// <summary>
        /// OnInit のオーバーライド。イベントへの登録を行います。
        /// </summary>
        /// <param name="e">イベント引数。</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // このページの直接のタイトル設定。このページのタイトルは Shared/Shared.master によって考慮されるので、このページにて直接設定する。
            this.Title = StringUtility.Format(Resources.Strings.Title_Shared_Home, this.AlbumOwner.UserName);
        }

        /// <summary>
        /// このページにおけるサイトマップを作成します。
        /// </summary>
        /// <param name="provider">呼び出しもととなるサイトマッププロバイダ。</param>
        protected override void AppendSiteMapNodes(AlbumSiteMapProvider provider)
        {
            base.AppendSiteMapNodes(provider);
            provider.AppendSiteMapNode(Resources.Strings.SC_Home, Links.Default);
            // The last breadcrumb names the owner and points back to the current URL, after the
            // inherited nodes and the home link.
            provider.AppendSiteMapNode(StringUtility.Format(Resources.Strings.Shared_Title, this.AlbumOwner.UserName), this.RawUrl);
        }
    }
}
