<%@ WebService Language="C#" Class="OpenPhotoAlbum.My.Comments" %>
