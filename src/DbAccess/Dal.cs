namespace OpenPhotoAlbum.DbAccess
{
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Data;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System;
    
	/// <summary>
	/// A LINQ to SQL context whose tables come from the mapping attributes below.
	/// </summary>
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="db")]
	public class DbLinqClassesDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Static so that mapping metadata is built once and shared by every context instance.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
        /// <summary>
        /// Throws NullReferenceException if the config has no "dbConnectionString" entry.
        /// </summary>
        public DbLinqClassesDataContext() :
                base(global::System.Configuration.ConfigurationManager.ConnectionStrings["dbConnectionString"].ConnectionString, mappingSource)
        {
        }
        
        public DbLinqClassesDataContext(string connection) : 
                base(connection, mappingSource)
        {
        }
        
        public DbLinqClassesDataContext(System.Data.IDbConnection connection) : 
                base(connection, mappingSource)
        {
        }
        
        public DbLinqClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
                base(connection, mappingSource)
        {
        }
        
        public DbLinqClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
                base(connection, mappingSource)
        {
        }
		/// <summary>
		/// Each table is queried only when enumerated. Changes are written by SubmitChanges.
		/// </summary>
		public System.Data.Linq.Table<OpenPhotoAlbum.DbAccess.Role> Roles
		{
			get
			{
				return this.GetTable<OpenPhotoAlbum.DbAccess.Role>();
			}
		}
		
		public System.Data.Linq.Table<OpenPhotoAlbum.DbAccess.RecoveringRequest> RecoveringRequests
		{
			get
			{
				return this.GetTable<OpenPhotoAlbum.DbAccess.RecoveringRequest>();
			}
		}
		
		public System.Data.Linq.Table<OpenPhotoAlbum.DbAccess.User> Users
		{
			get
			{
				return this.GetTable<OpenPhotoAlbum.DbAccess.User>();
			}
		}
		
		public System.Data.Linq.Table<OpenPhotoAlbum.DbAccess.Comment> Comments
		{
			get
			{
				return this.GetTable<OpenPhotoAlbum.DbAccess.Comment>();
			}
		}
		
		public System.Data.Linq.Table<OpenPhotoAlbum.DbAccess.Album> Albums
		{
			get
			{
				return this.GetTable<OpenPhotoAlbum.DbAccess.Album>();
			}
		}
		
		public System.Data.Linq.Table<OpenPhotoAlbum.DbAccess.Photo> Photos
		{
			get
			{
				return this.GetTable<OpenPhotoAlbum.DbAccess.Photo>();
			}
		}
	}
	
	#region Entities
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Roles")]
	public partial class Role : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name, because the changing event never says
		/// which property is changing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _RoleName;
		
		private EntitySet<User> _Users;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnRoleNameChanging(string value);
    partial void OnRoleNameChanged();
    #endregion
		
		public Role()
		{
			// The attach and detach callbacks keep each User's Role back-reference in step when
			// users are added to or removed from this set.
			this._Users = new EntitySet<User>(new Action<User>(this.attach_Users), new Action<User>(this.detach_Users));
			OnCreated();
		}
		
		/// <summary>
		/// The primary key, and also the key the Role_User association joins on.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RoleName", DbType="NVarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string RoleName
		{
			get
			{
				return this._RoleName;
			}
			set
			{
				// Events fire only when the value differs. Changing must fire before the
				// assignment so the change tracker can record the old value.
				if ((this._RoleName != value))
				{
					this.OnRoleNameChanging(value);
					this.SendPropertyChanging();
					this._RoleName = value;
					this.SendPropertyChanged("RoleName");
					this.OnRoleNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_User", Storage="_Users", ThisKey="RoleName", OtherKey="RoleName")]
		public EntitySet<User> Users
		{
			get
			{
				return this._Users;
			}
			set
			{
				// Assign replaces the contents but keeps the same EntitySet instance and its
				// callbacks.
				this._Users.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_Users(User entity)
		{
			this.SendPropertyChanging();
			// Changing is raised before the user's Role is updated.
			entity.Role = this;
		}
		
		private void detach_Users(User entity)
		{
			this.SendPropertyChanging();
			entity.Role = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RecoveringRequests")]
	public partial class RecoveringRequest : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _RecoveringKey;
		
		private System.DateTime _RecoveringRequestDate;
		
		private System.Guid _RecoveringUserId;
		
		private bool _Used;
		
		private EntityRef<User> _User;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnRecoveringKeyChanging(System.Guid value);
    partial void OnRecoveringKeyChanged();
    partial void OnRecoveringRequestDateChanging(System.DateTime value);
    partial void OnRecoveringRequestDateChanged();
    partial void OnRecoveringUserIdChanging(System.Guid value);
    partial void OnRecoveringUserIdChanged();
    partial void OnUsedChanging(bool value);
    partial void OnUsedChanged();
    #endregion
		
		public RecoveringRequest()
		{
			this._User = default(EntityRef<User>);
			OnCreated();
		}
		
		/// <summary>
		/// The primary key, also used as the key placed in recovery links.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecoveringKey", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid RecoveringKey
		{
			get
			{
				return this._RecoveringKey;
			}
			set
			{
				if ((this._RecoveringKey != value))
				{
					this.OnRecoveringKeyChanging(value);
					this.SendPropertyChanging();
					this._RecoveringKey = value;
					this.SendPropertyChanged("RecoveringKey");
					this.OnRecoveringKeyChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecoveringRequestDate", DbType="DateTime NOT NULL")]
		public System.DateTime RecoveringRequestDate
		{
			get
			{
				return this._RecoveringRequestDate;
			}
			set
			{
				if ((this._RecoveringRequestDate != value))
				{
					this.OnRecoveringRequestDateChanging(value);
					this.SendPropertyChanging();
					this._RecoveringRequestDate = value;
					this.SendPropertyChanged("RecoveringRequestDate");
					this.OnRecoveringRequestDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecoveringUserId", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid RecoveringUserId
		{
			get
			{
				return this._RecoveringUserId;
			}
			set
			{
				if ((this._RecoveringUserId != value))
				{
					// Once the User reference is loaded or assigned, the id can only change
					// through the User property. Setting it directly throws.
					if (this._User.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnRecoveringUserIdChanging(value);
					this.SendPropertyChanging();
					this._RecoveringUserId = value;
					this.SendPropertyChanged("RecoveringUserId");
					this.OnRecoveringUserIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Used", DbType="Bit NOT NULL")]
		public bool Used
		{
			get
			{
				return this._Used;
			}
			set
			{
				if ((this._Used != value))
				{
					this.OnUsedChanging(value);
					this.SendPropertyChanging();
					this._Used = value;
					this.SendPropertyChanged("Used");
					this.OnUsedChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_RecoveringRequest", Storage="_User", ThisKey="RecoveringUserId", OtherKey="UserId", IsForeignKey=true)]
		public User User
		{
			get
			{
				return this._User.Entity;
			}
			set
			{
				User previousValue = this._User.Entity;
				// Also runs when the value is the same but nothing has been loaded or assigned
				// yet. Assigning null then still marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._User.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before the removal. The detach callback that sets User to null
						// then finds nothing to change, which prevents endless recursion.
						this._User.Entity = null;
						previousValue.RecoveringRequests.Remove(this);
					}
					this._User.Entity = value;
					if ((value != null))
					{
						// The attach callback sets User to this same value again, which is a
						// no-op. The foreign key is copied afterwards.
						value.RecoveringRequests.Add(this);
						this._RecoveringUserId = value.UserId;
					}
					else
					{
						// Without a user, the foreign key falls back to Guid.Empty.
						this._RecoveringUserId = default(System.Guid);
					}
					this.SendPropertyChanged("User");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	#endregion
}
#pragma warning restore 1591
