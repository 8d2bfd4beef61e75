<%@ WebService Language="C#" Class="OpenPhotoAlbum.Shared.Captcha" %>
