/*
 * Role name strings shared by user records and request principals.
 */
namespace OpenPhotoAlbum.BusinessLogics
{
	public static class RoleNames
	{
		public static readonly string Administrator = "Administrator";
		public static readonly string CommonUser = "CommonUser";
	}
}
