<%@ WebService Language="C#" Class="OpenPhotoAlbum.My.Photos" %>
