<%@ WebService Language="C#" Class="OpenPhotoAlbum.Shared.Photos" %>
