/*
 * Exercises the business managers directly, without HTTP, against the site's database: users,
 * albums, photo resizing and covers, comments, blocked addresses, recovery keys and the action
 * log. Each test creates users with fresh names from AccountTests.NewName, so runs do not collide.
 * Several checks read tables straight through a new data context to see what the managers stored.
 */
using System;
using System.Linq;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.DbAccess;
using Xunit;

namespace OpenPhotoAlbum.Tests
{
    /// <summary>The managers as the pages call them, against the SQL Server stand-in.</summary>
    [Collection("site")]
    public class ManagersTests
    {
        public ManagersTests(SiteFixture site)
        {
            SiteFixture.SetHttpContext();
        }

        [Fact]
        public void UserIsCreatedFoundAndValidated()
        {
            string name = AccountTests.NewName();
            Guid userId = UserManager.Instance.CreateNewUser(name, "secret", null);
            // The lookup by the upper-cased name must find the same user, so name matching ignores
            // case.
            Assert.Equal(userId, UserManager.Instance.GetUser(name.ToUpperInvariant()).UserId);
            Assert.True(UserManager.Instance.IsUserNameUsed(name));
            Assert.True(UserManager.Instance.ValidateUser(name, "secret"));
            Assert.False(UserManager.Instance.ValidateUser(name, "wrong"));
            Assert.True(UserManager.Instance.IsUser(name));
        }

        [Fact]
        public void AlbumsAreListedNewestFirstAndPaged()
        {
            Guid userId = UserManager.Instance.CreateNewUser(AccountTests.NewName(), "secret", null);
            Guid[] albums = new Guid[3];
            for (int i = 0; i < albums.Length; i++)
            {
                albums[i] = AlbumManager.Instance.CreateNewAlbum(userId, "album " + i, "description");
                // The pause spaces the creation times, so ordering by creation date cannot be
                // tied.
                System.Threading.Thread.Sleep(20);
            }
            // Newest first gives albums 2, 1, 0. Skip(2).Take(2) over three albums leaves only the
            // oldest, as page two of size two would, and GetAlbumIndex gives that album 2 and an
            // unknown id -1.
            Assert.Equal(new[] { albums[2], albums[1], albums[0] }, AlbumManager.Instance.GetAlbums(userId).Select(a => a.AlbumId).ToArray());
            Assert.Equal(new[] { albums[0] }, AlbumManager.Instance.GetAlbums(userId).Skip(2).Take(2).Select(a => a.AlbumId).ToArray());
            Assert.Equal(2, AlbumManager.Instance.GetAlbumIndex(userId, albums[0]));
            Assert.Equal(-1, AlbumManager.Instance.GetAlbumIndex(userId, Guid.NewGuid()));

            // A new album has no modification date. Renaming sets it, and GetLastModificationDate
            // reports the same value.
            Assert.Null(AlbumManager.Instance.GetAlbum(albums[1]).AlbumModificationDate);
            AlbumManager.Instance.UpdateAlbumTitle(albums[1], "renamed");
            Album renamed = AlbumManager.Instance.GetAlbum(albums[1]);
            Assert.Equal("renamed", renamed.AlbumTitle);
            Assert.True(renamed.AlbumModificationDate.HasValue);
            Assert.Equal(renamed.AlbumModificationDate.Value, AlbumManager.Instance.GetLastModificationDate(albums[1]));
        }

        [Fact]
        public void PhotosAreStoredCoveredCountedAndDeletedWithTheirAlbum()
        {
            Guid userId = UserManager.Instance.CreateNewUser(AccountTests.NewName(), "secret", null);
            Guid albumId = AlbumManager.Instance.CreateNewAlbum(userId, "album", null);
            // The 1600x1200 upload is stored at 640 wide with a 200-wide thumbnail, as checked
            // below.
            Guid first = PhotoManager.Instance.SavePhoto(albumId, "first", RulesTests.Jpeg(1600, 1200));
            Guid second = PhotoManager.Instance.SavePhoto(albumId, "second", RulesTests.Jpeg(100, 100));

            Photo photo = PhotoManager.Instance.GetPhoto(first);
            Assert.Equal(PhotoManager.CONTENT_TYPE_JPEG, photo.PhotoContentType);
            using (var image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(photo.PhotoData.ToArray())))
            {
                Assert.Equal(640, image.Width);
            }
            using (var image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(photo.PhotoThumbnailData.ToArray())))
            {
                Assert.Equal(200, image.Width);
            }

            // Setting a second cover moves the flag, so exactly one photo in the album is still
            // marked as cover.
            PhotoManager.Instance.SetAsCover(first);
            PhotoManager.Instance.SetAsCover(second);
            Assert.Equal(second, AlbumManager.Instance.GetAlbumCover(albumId));
            Assert.Single(PhotoManager.Instance.GetPhotos(albumId), p => p.IsAlbumCover);

            // A null user id makes an anonymous comment. Only the signed-in comment counts for the
            // user, while the photo count of 2 covers both photos.
            CommentManager.Instance.AddComment(userId, first, DateTime.UtcNow, "127.0.0.1", "nice");
            CommentManager.Instance.AddComment(null, first, DateTime.UtcNow, "127.0.0.1", "anonymous");
            Assert.Equal(2, UserManager.Instance.GetUserPhotoCount(userId));
            Assert.Equal(1, UserManager.Instance.GetUserCommentCount(userId));

            // Deleting the album returns its id and removes its photos and their comments, so the
            // user's comment count drops back to 0.
            Assert.Equal(albumId, AlbumManager.Instance.DeleteAlbum(albumId));
            Assert.Null(AlbumManager.Instance.GetAlbum(albumId));
            Assert.Null(PhotoManager.Instance.GetPhoto(first));
            Assert.Empty(CommentManager.Instance.GetComments(first));
            Assert.Equal(0, UserManager.Instance.GetUserCommentCount(userId));
        }

        [Fact]
        public void BlockedAddressesAreAddedAndAllRemoved()
        {
            // Adding the same address twice stores two rows, and one DeleteIpAddress removes both.
            ServiceManager.Instance.AddIpAddress("10.1.2.3");
            ServiceManager.Instance.AddIpAddress("10.1.2.3");
            Assert.Equal(2, new DataClassesUADataContext().IpAddresses.Count(a => a.Address == "10.1.2.3"));
            ServiceManager.Instance.DeleteIpAddress("10.1.2.3");
            Assert.Equal(0, new DataClassesUADataContext().IpAddresses.Count(a => a.Address == "10.1.2.3"));
        }

        [Fact]
        public void RecoveryKeyIsFoundAndMarkedUsed()
        {
            Guid userId = UserManager.Instance.CreateNewUser(AccountTests.NewName(), "secret", "a@example.org");
            DbLinqClassesDataContext context = new DbLinqClassesDataContext();
            // The recovery request is inserted straight into the table with a random key.
            RecoveringRequest request = new RecoveringRequest { RecoveringKey = Guid.NewGuid(), RecoveringUserId = userId, RecoveringRequestDate = DateTime.UtcNow };
            context.RecoveringRequests.InsertOnSubmit(request);
            context.SubmitChanges();

            // SetKeyUsed and ChangePassword share one context, which the test submits after both
            // calls.
            context = new DbLinqClassesDataContext();
            RecoveringRequestManager.Instance.SetKeyUsed(context, request.RecoveringKey);
            UserManager.Instance.ChangePassword(context, userId, "changed");
            context.SubmitChanges();
            Assert.True(RecoveringRequestManager.Instance.GetRequest(request.RecoveringKey).Used);
            Assert.True(UserManager.Instance.ValidateUser(UserManager.Instance.GetUser(userId).UserName, "changed"));
            // For an unknown key, GetRequest returns null, while SetKeyUsed throws
            // InvalidKeyException.
            Assert.Null(RecoveringRequestManager.Instance.GetRequest(Guid.NewGuid()));
            Assert.Throws<InvalidKeyException>(() => RecoveringRequestManager.Instance.SetKeyUsed(new DbLinqClassesDataContext(), Guid.NewGuid()));
        }

        [Fact]
        public void ActionsAreLoggedWithTheRequestAddress()
        {
            string name = AccountTests.NewName();
            // The logged action records its type, the user name as its first data value and the
            // client address.
            ActionManager.Instance.AddLoginFailure(name);
            DbAccess.Action action = new DataClassesUADataContext().Actions.Single(a => a.ActionData1 == name);
            Assert.Equal(ActionTypes.LoginFailure, action.ActionType);
            Assert.Equal("127.0.0.1", action.IpAddress);
            // A cutoff one second after the entry's time removes it.
            ActionManager.Instance.Delete(action.ActionTime.AddSeconds(1));
            Assert.Equal(0, new DataClassesUADataContext().Actions.Count(a => a.ActionData1 == name));

            Guid userId = UserManager.Instance.CreateNewUser(name, "secret", null);
            Guid photoId = PhotoManager.Instance.SavePhoto(AlbumManager.Instance.CreateNewAlbum(userId, "album", null), "first", RulesTests.Jpeg(100, 100));
            // Renaming a photo logs the photo id and the new title; changing a password logs the
            // user name.
            PhotoManager.Instance.UpdatePhotoTitle(photoId, "retitled");
            UserManager.Instance.ChangePassword(userId, "changed");
            Assert.Single(new DataClassesUADataContext().Actions.Where(a => a.ActionType == ActionTypes.PhotoTitleChange).ToList(),
                a => a.ActionData1 == photoId.ToString() && a.ActionData2 == "retitled");
            Assert.Single(new DataClassesUADataContext().Actions.Where(a => a.ActionType == ActionTypes.PasswordChange).ToList(), a => a.ActionData1 == name);
        }
    }
}
