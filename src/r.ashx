<%@ WebHandler Language="C#" Class="OpenPhotoAlbum.r" %>
