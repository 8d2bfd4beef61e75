<%@ Application Inherits="OpenPhotoAlbum.Global" Language="C#" %>
