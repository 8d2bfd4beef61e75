<%@ WebHandler Language="C#" Class="OpenPhotoAlbum.PhotoPipe" %>
