<%@ WebService Language="C#" Class="OpenPhotoAlbum.Shared.Comments" %>
