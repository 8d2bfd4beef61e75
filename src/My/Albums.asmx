<%@ WebService Language="C#" Class="OpenPhotoAlbum.My.Albums" %>
