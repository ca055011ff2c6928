CREATE TABLE [dbo].[SYS_Site] (
	[SiteName] [nvarchar] (100) NOT NULL ,
	[Title] [nvarchar] (255) NULL ,
	[Description] [nvarchar] (1000) NULL ,
	[Skin] [nvarchar] (100) NULL
)
GO

CREATE TABLE [dbo].[SYS_Alias] (
	[ID] [int] IDENTITY (1, 1) NOT NULL ,
	[Alias] [nvarchar] (100) NOT NULL ,
	[Site] [nvarchar] (100) NOT NULL
)
GO

CREATE TABLE [dbo].[SYS_Desktop] (
	[ID] [int] IDENTITY (1, 1) NOT NULL ,
	[DesktopName] [nvarchar] (100) NOT NULL ,
	[SiteName] [nvarchar] (100) NOT NULL ,
	[Title] [nvarchar] (255) NULL ,
	[Description] [nvarchar] (1000) NULL ,
	[IsHome] [bit] NOT NULL ,
	[DesktopPath] [nvarchar] (255) NULL ,
	[OrderIndex] [int] NOT NULL
)
GO

CREATE TABLE [dbo].[SYS_Module] (
	[ModuleID] [nvarchar] (50) NOT NULL ,
	[Name] [nvarchar] (100) NULL ,
	[Description] [nvarchar] (1000) NULL
)
GO

CREATE TABLE [dbo].[SYS_Domain] (
	[ID] [int] IDENTITY (1, 1) NOT NULL ,
	[Keyword] [nvarchar] (50) NOT NULL ,
	[ModuleID] [nvarchar] (50) NOT NULL ,
	[Name] [nvarchar] (100) NULL ,
	[Description] [nvarchar] (1000) NULL
)
GO

CREATE TABLE [dbo].[SYS_Action] (
	[ID] [int] IDENTITY (1, 1) NOT NULL ,
	[Keyword] [nvarchar] (50) NOT NULL ,
	[DomainID] [int] NOT NULL ,
	[ControlPath] [nvarchar] (255) NULL ,
	[SettingPath] [nvarchar] (255) NULL ,
	[IsView] [bit] NOT NULL
)
GO

CREATE TABLE [dbo].[SYS_Window] (
	[ID] [int] IDENTITY (1, 1) NOT NULL ,
	[DesktopID] [int] NOT NULL ,
	[PanelSide] [nvarchar] (50) NOT NULL ,
	[ActionID] [int] NOT NULL ,
	[OrderIndex] [int] NOT NULL ,
	[Title] [nvarchar] (255) NULL ,
	[UseFrame] [bit] NOT NULL ,
	[FramePath] [nvarchar] (255) NULL
)
GO

CREATE TABLE [dbo].[SYS_Setting] (
	[ID] [int] IDENTITY (1, 1) NOT NULL ,
	[WindowID] [int] NOT NULL ,
	[Name] [nvarchar] (100) NOT NULL ,
	[Val] [ntext] NULL
)
GO

CREATE TABLE [dbo].[SYS_ModSetting] (
	[ID] [int] IDENTITY (1, 1) NOT NULL ,
	[ModuleID] [nvarchar] (50) NOT NULL ,
	[Keyword] [nvarchar] (100) NOT NULL ,
	[Val] [ntext] NULL
)
GO

CREATE TABLE [dbo].[USR_Users] (
	[ID] [int] IDENTITY (1, 1) NOT NULL ,
	[UserName] [nvarchar] (50) NOT NULL ,
	[Password] [nvarchar] (255) NOT NULL ,
	[Email] [nvarchar] (255) NULL ,
	[Fullname] [nvarchar] (255) NULL ,
	[IsSuperAdmin] [bit] NOT NULL ,
	[SiteAdmin] [nvarchar] (100) NULL ,
	[RegistedDate] [datetime] NOT NULL
)
GO

CREATE TABLE [dbo].[DocumentHtml] (
	[WindowID] [int] NOT NULL ,
	[Content] [ntext] NULL ,
	[CacheTime] [int] NOT NULL
)
GO

CREATE TABLE [dbo].[Meta_Province] (
	[ProvinceID] [int] IDENTITY (1, 1) NOT NULL ,
	[ProvinceName] [nvarchar] (100) NOT NULL ,
	[OrderIndex] [int] NOT NULL
)
GO

CREATE TABLE [dbo].[Meta_Nation] (
	[NationID] [int] IDENTITY (1, 1) NOT NULL ,
	[NationName] [nvarchar] (100) NOT NULL ,
	[OrderIndex] [int] NOT NULL
)
GO
