-- The site's database (SQL Server). The tables, columns and keys follow the mapping in
-- DbAccess/Dal.cs and DbAccess/DataClassesUA.cs.
CREATE TABLE [dbo].[Roles] (
    [RoleName] NVARCHAR(50) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE [dbo].[Users] (
    [UserId] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    [UserName] NVARCHAR(50) NOT NULL UNIQUE,
    [UserPassword] NVARCHAR(50) NOT NULL,
    [UserEmail] NVARCHAR(200) NULL,
    [UserRegDate] DATETIME NOT NULL,
    [UserLastLogOnDate] DATETIME NOT NULL,
    [UserTotalLogOnCount] INT NOT NULL,
    [RoleName] NVARCHAR(50) NOT NULL REFERENCES [dbo].[Roles] ([RoleName]),
    [UserIcon] VARBINARY(MAX) NULL
)
GO
CREATE TABLE [dbo].[Albums] (
    [AlbumId] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    [UserId] UNIQUEIDENTIFIER NOT NULL REFERENCES [dbo].[Users] ([UserId]),
    [AlbumTitle] NVARCHAR(100) NOT NULL,
    [AlbumDescription] NVARCHAR(1000) NULL,
    [AlbumCreationDate] DATETIME NOT NULL,
    [AlbumModificationDate] DATETIME NULL,
    [Recommended] BIT NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Photos] (
    [PhotoId] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    [AlbumId] UNIQUEIDENTIFIER NOT NULL REFERENCES [dbo].[Albums] ([AlbumId]),
    [PhotoTitle] NVARCHAR(200) NULL,
    [PhotoDescription] NVARCHAR(1000) NULL,
    [PhotoContentType] NVARCHAR(50) NOT NULL,
    [PhotoData] VARBINARY(MAX) NOT NULL,
    [PhotoThumbnailContentType] NVARCHAR(50) NOT NULL,
    [PhotoThumbnailData] VARBINARY(MAX) NOT NULL,
    [PhotoCreationDate] DATETIME NOT NULL,
    [IsAlbumCover] BIT NOT NULL DEFAULT 0,
    [IsBanned] BIT NOT NULL DEFAULT 0,
    [IsPromoted] BIT NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Comments] (
    [CommentId] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    [UserId] UNIQUEIDENTIFIER NULL REFERENCES [dbo].[Users] ([UserId]),
    [PhotoId] UNIQUEIDENTIFIER NOT NULL REFERENCES [dbo].[Photos] ([PhotoId]),
    [CommentDateTime] DATETIME NOT NULL,
    [IpAddress] NVARCHAR(50) NULL,
    [CommentContent] NVARCHAR(1000) NOT NULL
)
GO
CREATE TABLE [dbo].[RecoveringRequests] (
    [RecoveringKey] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    [RecoveringRequestDate] DATETIME NOT NULL,
    [RecoveringUserId] UNIQUEIDENTIFIER NOT NULL REFERENCES [dbo].[Users] ([UserId]),
    [Used] BIT NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Actions] (
    [Id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    [IpAddress] NVARCHAR(50) NULL,
    [ActionType] NVARCHAR(50) NOT NULL,
    [ActionData1] NVARCHAR(1000) NULL,
    [ActionData2] NVARCHAR(1000) NULL,
    [ActionData3] NVARCHAR(1000) NULL,
    [ActionTime] DATETIME NOT NULL
)
GO
CREATE TABLE [dbo].[IpAddresses] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Address] NVARCHAR(50) NOT NULL,
    [StartingDate] DATETIME NOT NULL
)
GO
INSERT INTO [dbo].[Roles] ([RoleName]) VALUES (N'Administrator')
INSERT INTO [dbo].[Roles] ([RoleName]) VALUES (N'CommonUser')
GO
