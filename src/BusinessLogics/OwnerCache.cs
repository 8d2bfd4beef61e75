/*
 * Returns the user behind a user ID, or the owner of an album or a photo. It answers from
 * CacheManager when that already holds the key, and otherwise asks UserManager, AlbumManager or
 * PhotoManager and stores the answer. Each lookup builds its cache key by combining the ID with
 * its own salt, so the three kinds of entry stay apart even for an equal Guid. Callers reach it
 * through the single Instance.
 */
using System;
using System.Web;
using OpenPhotoAlbum.Controls;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.BusinessLogics
{
    /// <summary>
    /// オーナー関連キャッシュクラス
    /// </summary>
    public class OwnerCache
    {
        /// <summary>
        /// Created once when the type is initialized; the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static readonly OwnerCache _instance = new OwnerCache();

        public static OwnerCache Instance
        {
            get { return _instance; }
        }

        //コンストラクタ
        private OwnerCache() { }

        // 認証ユーザ取得用のソルト値
        private static readonly Guid SaltUser = Guid.NewGuid();

        // アルバムオーナー取得用のソルト値
        private static readonly Guid SaltAlbumOwner = Guid.NewGuid();

        // 写真オーナー取得用のソルト値
        private static readonly Guid SaltPhotoOwner = Guid.NewGuid();

        /// <summary>
        /// ユーザ取得（キャッシュ）
        /// </summary>
        /// <param name="userId">ユーザID</param>
        /// <returns>ユーザ情報</returns>
        public User GetUser(Guid userId)
        {
            // The salt is a new Guid each time the process starts, so the keys differ from one run
            // to the next.
            Guid key = GuidUtility.Combine(userId, OwnerCache.SaltUser);

            User retValue = null;
            // On a miss, the manager's result is written back under the same key, so later calls
            // for this ID skip the manager.
            if (CacheManager.Instance.ContainsKey(key))
            {
                retValue = CacheManager.Instance.ReadCache<User>(key);
            }
            else
            {
                retValue = UserManager.Instance.GetUser(userId);
                CacheManager.Instance.WriteCache<User>(key, retValue);
            }

            return retValue;
        }

        /// <summary>
        /// アルバムオーナー取得（キャッシュ）
        /// </summary>
        /// <param name="albumId">アルバムID</param>
        /// <returns>ユーザ情報</returns>
        public User GetAlbumOwner(Guid albumId)
        {
            // Uses the album salt rather than the user salt, to keep its keys apart from those of
            // GetUser.
            Guid key = GuidUtility.Combine(albumId, OwnerCache.SaltAlbumOwner);

            User retValue = null;
            if (CacheManager.Instance.ContainsKey(key))
            {
                retValue = CacheManager.Instance.ReadCache<User>(key);
            }
            else
            {
                retValue = AlbumManager.Instance.GetUser(albumId);
                CacheManager.Instance.WriteCache<User>(key, retValue);
            }

            return retValue;
        }

        /// <summary>
        /// 写真オーナー取得（キャッシュ）
        /// </summary>
        /// <param name="photoId">写真ID</param>
        /// <returns>ユーザ情報</returns>
        public User GetPhotoOwner(Guid photoId)
        {
            Guid key = GuidUtility.Combine(photoId, OwnerCache.SaltPhotoOwner);

            User retValue = null;
            if (CacheManager.Instance.ContainsKey(key))
            {
                retValue = CacheManager.Instance.ReadCache<User>(key);
            }
            else
            {
                retValue = PhotoManager.Instance.GetUser(photoId);
                CacheManager.Instance.WriteCache<User>(key, retValue);
            }

            return retValue;
        }
    }
}
