<%@ WebService Language="C#" Class="OpenPhotoAlbum.Shared.Albums" %>
