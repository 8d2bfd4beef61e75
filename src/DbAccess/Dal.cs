/*
 * Maps the dbo tables Roles, RecoveringRequests, Users, Comments, Albums and Photos to LINQ to SQL
 * entity classes, and exposes each one as a Table<T> on DbLinqClassesDataContext for queries and
 * for SubmitChanges. The relations form a tree: a Role has Users; a User has Albums, Comments and
 * RecoveringRequests; an Album has Photos; a Photo has Comments. Every scalar setter raises
 * PropertyChanging before it writes and PropertyChanged after, which is how the context's change
 * tracker learns what to update. Each relation is kept consistent from both ends: the child's
 * reference setter, the parent's EntitySet attach and detach callbacks and the child's foreign-key
 * column all move together.
 */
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
	/// The mapping names the database "db"; the server actually reached is whatever connection a
	/// constructor receives.
	/// </summary>
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="db")]
	public class DbLinqClassesDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// One attribute-based mapping source shared by every context instance, so the mapping read
		/// from the attributes on the entity classes is built once and reused rather than rebuilt
		/// for each new context.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
        /// <summary>
        /// Takes the connection string named "dbConnectionString" from the application
        /// configuration; if that entry is absent the indexer returns null and reading
        /// ConnectionString throws NullReferenceException before the base constructor runs.
        /// </summary>
        public DbLinqClassesDataContext() :
                base(global::System.Configuration.ConfigurationManager.ConnectionStrings["dbConnectionString"].ConnectionString, mappingSource)
        {
        }
        
        /// <summary>
        /// Accepts a connection string or file path, as DataContext does, and keeps the shared
        /// attribute mapping.
        /// </summary>
        public DbLinqClassesDataContext(string connection) : 
                base(connection, mappingSource)
        {
        }
        
        /// <summary>
        /// Works over a connection the caller already holds, still with the shared attribute
        /// mapping.
        /// </summary>
        public DbLinqClassesDataContext(System.Data.IDbConnection connection) : 
                base(connection, mappingSource)
        {
        }
        
        /// <summary>
        /// Here the mappingSource parameter hides the static field, so the caller's mapping
        /// replaces the attribute mapping for this context only; the next overload does the same
        /// for an existing connection.
        /// </summary>
        public DbLinqClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
                base(connection, mappingSource)
        {
        }
        
        public DbLinqClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
                base(connection, mappingSource)
        {
        }
		/// <summary>
		/// Each table property asks the context for its Table&lt;T&gt;; queries against it run
		/// through this context, and inserts or deletions made on it reach the database only at
		/// SubmitChanges.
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
		
		/// <summary>
		/// No column of Photo is delay-loaded, so selecting whole Photo entities reads both the
		/// full image and the thumbnail bytes of every row.
		/// </summary>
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
		/// One shared argument with an empty property name is reused for every PropertyChanging
		/// raise, so no object is allocated per change; listeners learn that the entity is about to
		/// change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key of the role and the value that Users join on through User.RoleName.
		/// </summary>
		private string _RoleName;
		
		/// <summary>
		/// Users of this role; the set calls attach_Users and detach_Users whenever a user is added
		/// or removed, so each user's Role reference follows the contents of the set.
		/// </summary>
		private EntitySet<User> _Users;
		
    #region Extensibility Method Definitions
    /// <summary>
    /// Hooks another part of this partial class may implement; a call to a partial method with no
    /// implementation is dropped by the language, so unimplemented hooks cost nothing.
    /// </summary>
    partial void OnCreated();
    partial void OnRoleNameChanging(string value);
    partial void OnRoleNameChanged();
    #endregion
		
		/// <summary>
		/// The Users set and its callbacks exist before OnCreated runs, so a hook implementation
		/// can already use Users.
		/// </summary>
		public Role()
		{
			this._Users = new EntitySet<User>(new Action<User>(this.attach_Users), new Action<User>(this.detach_Users));
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RoleName", DbType="NVarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string RoleName
		{
			get
			{
				return this._RoleName;
			}
			set
			{
				// Assigning the value already held does nothing at all: no hooks, no events, and
				// the tracker does not mark the role as changed.
				if ((this._RoleName != value))
				{
					// The Changing hook and PropertyChanging both run while the old key is still
					// in the field, so the tracker can keep the original value before it is
					// overwritten; PropertyChanged then follows the write.
					this.OnRoleNameChanging(value);
					this.SendPropertyChanging();
					this._RoleName = value;
					this.SendPropertyChanged("RoleName");
					this.OnRoleNameChanged();
				}
			}
		}
		
		/// <summary>
		/// Links this role's RoleName to User.RoleName; the User.Role side is marked as the foreign
		/// key and owns the column.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_User", Storage="_Users", ThisKey="RoleName", OtherKey="RoleName")]
		public EntitySet<User> Users
		{
			get
			{
				return this._Users;
			}
			set
			{
				// Assign copies value's members into the existing set instead of replacing the
				// instance, so the attach and detach callbacks wired in the constructor stay in
				// place.
				this._Users.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanging only when a handler is subscribed; with none, the call does
		/// nothing instead of throwing NullReferenceException.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike SendPropertyChanging, this builds a new argument that names the property that
		/// changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a user is added to Users: raises PropertyChanging on this role, then sets the
		/// user's Role, whose setter copies this RoleName into the user's foreign key.
		/// </summary>
		private void attach_Users(User entity)
		{
			this.SendPropertyChanging();
			entity.Role = this;
		}
		
		/// <summary>
		/// Runs when a user leaves Users: setting its Role to null also sets that user's RoleName
		/// to null.
		/// </summary>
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
		
		/// <summary>
		/// Primary key; EmailPasswordRecoveryContentBuilders places it in the recovery link that
		/// goes out by mail.
		/// </summary>
		private System.Guid _RecoveringKey;
		
		private System.DateTime _RecoveringRequestDate;
		
		/// <summary>
		/// Foreign key to Users.UserId; the User setter keeps it equal to the assigned user's
		/// UserId.
		/// </summary>
		private System.Guid _RecoveringUserId;
		
		private bool _Used;
		
		/// <summary>
		/// Holder for the requesting user; while it holds nothing loaded or assigned,
		/// RecoveringUserId can still be set directly.
		/// </summary>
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
			// The default EntityRef reports HasLoadedOrAssignedValue as false, so a new request
			// starts with its user id freely settable.
			this._User = default(EntityRef<User>);
			OnCreated();
		}
		
		/// <summary>
		/// Nothing in this class assigns the key; a new request keeps Guid.Empty until the caller
		/// sets one, and that is the value inserted.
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
					// Once User has been loaded or assigned, changing the raw id throws
					// ForeignKeyReferenceAlreadyHasValueException; the change must go through the
					// User property, which updates the id and the reference together.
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
		
		/// <summary>
		/// Foreign-key side of User_RecoveringRequest: RecoveringUserId points at User.UserId, and
		/// User.RecoveringRequests is the matching set on the other end.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_RecoveringRequest", Storage="_User", ThisKey="RecoveringUserId", OtherKey="UserId", IsForeignKey=true)]
		public User User
		{
			get
			{
				return this._User.Entity;
			}
			set
			{
				// Remembered so the request can be taken out of that user's RecoveringRequests
				// set.
				User previousValue = this._User.Entity;
				// Runs when the user really changes, or when nothing has been assigned yet, so
				// even assigning null to a fresh request counts as an assignment.
				if (((previousValue != value) 
							|| (this._User.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the reference before Remove matters: Remove calls
						// detach_RecoveringRequests, which sets User to null, and with Entity
						// already null and assigned that nested call sees no change and returns
						// instead of recursing.
						this._User.Entity = null;
						previousValue.RecoveringRequests.Remove(this);
					}
					// Example: moving a request from user A to user B removes it from
					// A.RecoveringRequests, stores B here, adds it to B.RecoveringRequests and
					// copies B.UserId into RecoveringUserId.
					this._User.Entity = value;
					if ((value != null))
					{
						// Add calls attach_RecoveringRequests, which assigns User again; since
						// Entity already equals value, that nested call does nothing.
						value.RecoveringRequests.Add(this);
						// Writes the field rather than the RecoveringUserId property, which would
						// throw now that a reference is assigned.
						this._RecoveringUserId = value.UserId;
					}
					else
					{
						// Clearing the user resets the key to Guid.Empty.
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Users")]
	public partial class User : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _UserId;
		
		private string _UserName;
		
		private string _UserPassword;
		
		private string _UserEmail;
		
		private System.DateTime _UserRegDate;
		
		private System.DateTime _UserLastLogOnDate;
		
		private int _UserTotalLogOnCount;
		
		/// <summary>
		/// Foreign key to Roles.RoleName; the Role setter copies it from the assigned role.
		/// </summary>
		private string _RoleName;
		
		/// <summary>
		/// Icon bytes; the column is nullable, so a user without an icon holds null here.
		/// </summary>
		private System.Data.Linq.Binary _UserIcon;
		
		/// <summary>
		/// The three child sets below each fire callbacks that point the child's User back at this
		/// user, keeping the child's foreign key in step.
		/// </summary>
		private EntitySet<Album> _Albums;
		
		private EntitySet<Comment> _Comments;
		
		private EntitySet<RecoveringRequest> _RecoveringRequests;
		
		/// <summary>
		/// Reference to the user's role; unassigned until loaded or set, which is what lets
		/// RoleName be written directly.
		/// </summary>
		private EntityRef<Role> _Role;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnUserIdChanging(System.Guid value);
    partial void OnUserIdChanged();
    partial void OnUserNameChanging(string value);
    partial void OnUserNameChanged();
    partial void OnUserPasswordChanging(string value);
    partial void OnUserPasswordChanged();
    partial void OnUserEmailChanging(string value);
    partial void OnUserEmailChanged();
    partial void OnUserRegDateChanging(System.DateTime value);
    partial void OnUserRegDateChanged();
    partial void OnUserLastLogOnDateChanging(System.DateTime value);
    partial void OnUserLastLogOnDateChanged();
    partial void OnUserTotalLogOnCountChanging(int value);
    partial void OnUserTotalLogOnCountChanged();
    partial void OnRoleNameChanging(string value);
    partial void OnRoleNameChanged();
    partial void OnUserIconChanging(System.Data.Linq.Binary value);
    partial void OnUserIconChanged();
    #endregion
		
		/// <summary>
		/// All three child sets and the role reference are in place before OnCreated runs.
		/// </summary>
		public User()
		{
			this._Albums = new EntitySet<Album>(new Action<Album>(this.attach_Albums), new Action<Album>(this.detach_Albums));
			this._Comments = new EntitySet<Comment>(new Action<Comment>(this.attach_Comments), new Action<Comment>(this.detach_Comments));
			this._RecoveringRequests = new EntitySet<RecoveringRequest>(new Action<RecoveringRequest>(this.attach_RecoveringRequests), new Action<RecoveringRequest>(this.detach_RecoveringRequests));
			this._Role = default(EntityRef<Role>);
			OnCreated();
		}
		
		/// <summary>
		/// Primary key; Albums, Comments and RecoveringRequests all join to it through their own
		/// user-id columns.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid UserId
		{
			get
			{
				return this._UserId;
			}
			set
			{
				// Changing this key does not touch children already attached: their foreign keys
				// were copied from the old value when they were attached.
				if ((this._UserId != value))
				{
					this.OnUserIdChanging(value);
					this.SendPropertyChanging();
					this._UserId = value;
					this.SendPropertyChanged("UserId");
					this.OnUserIdChanged();
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false marks null as invalid for this column, matching the NOT NULL in its
		/// DbType.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string UserName
		{
			get
			{
				return this._UserName;
			}
			set
			{
				if ((this._UserName != value))
				{
					this.OnUserNameChanging(value);
					this.SendPropertyChanging();
					this._UserName = value;
					this.SendPropertyChanged("UserName");
					this.OnUserNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserPassword", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string UserPassword
		{
			get
			{
				return this._UserPassword;
			}
			set
			{
				if ((this._UserPassword != value))
				{
					this.OnUserPasswordChanging(value);
					this.SendPropertyChanging();
					this._UserPassword = value;
					this.SendPropertyChanged("UserPassword");
					this.OnUserPasswordChanged();
				}
			}
		}
		
		/// <summary>
		/// Nullable and up to 200 characters, so a user can have no email address.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserEmail", DbType="NVarChar(200)")]
		public string UserEmail
		{
			get
			{
				return this._UserEmail;
			}
			set
			{
				if ((this._UserEmail != value))
				{
					this.OnUserEmailChanging(value);
					this.SendPropertyChanging();
					this._UserEmail = value;
					this.SendPropertyChanged("UserEmail");
					this.OnUserEmailChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserRegDate", DbType="DateTime NOT NULL")]
		public System.DateTime UserRegDate
		{
			get
			{
				return this._UserRegDate;
			}
			set
			{
				if ((this._UserRegDate != value))
				{
					this.OnUserRegDateChanging(value);
					this.SendPropertyChanging();
					this._UserRegDate = value;
					this.SendPropertyChanged("UserRegDate");
					this.OnUserRegDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserLastLogOnDate", DbType="DateTime NOT NULL")]
		public System.DateTime UserLastLogOnDate
		{
			get
			{
				return this._UserLastLogOnDate;
			}
			set
			{
				if ((this._UserLastLogOnDate != value))
				{
					this.OnUserLastLogOnDateChanging(value);
					this.SendPropertyChanging();
					this._UserLastLogOnDate = value;
					this.SendPropertyChanged("UserLastLogOnDate");
					this.OnUserLastLogOnDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserTotalLogOnCount", DbType="Int NOT NULL")]
		public int UserTotalLogOnCount
		{
			get
			{
				return this._UserTotalLogOnCount;
			}
			set
			{
				if ((this._UserTotalLogOnCount != value))
				{
					this.OnUserTotalLogOnCountChanging(value);
					this.SendPropertyChanging();
					this._UserTotalLogOnCount = value;
					this.SendPropertyChanged("UserTotalLogOnCount");
					this.OnUserTotalLogOnCountChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RoleName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string RoleName
		{
			get
			{
				return this._RoleName;
			}
			set
			{
				if ((this._RoleName != value))
				{
					// Once Role is loaded or assigned, writing RoleName directly throws; change a
					// user's role by assigning Role instead.
					if (this._Role.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnRoleNameChanging(value);
					this.SendPropertyChanging();
					this._RoleName = value;
					this.SendPropertyChanged("RoleName");
					this.OnRoleNameChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves the icon out of the optimistic-concurrency comparison, so an
		/// update does not compare the whole binary in its WHERE clause.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserIcon", DbType="VarBinary(MAX)", CanBeNull=true, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary UserIcon
		{
			get
			{
				return this._UserIcon;
			}
			set
			{
				// Binary compares contents with != here, so assigning a new Binary with equal
				// bytes raises no events and marks nothing changed.
				if ((this._UserIcon != value))
				{
					this.OnUserIconChanging(value);
					this.SendPropertyChanging();
					this._UserIcon = value;
					this.SendPropertyChanged("UserIcon");
					this.OnUserIconChanged();
				}
			}
		}
		
		/// <summary>
		/// One user to many albums joined on UserId; Album.User owns the foreign key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Album", Storage="_Albums", ThisKey="UserId", OtherKey="UserId")]
		public EntitySet<Album> Albums
		{
			get
			{
				return this._Albums;
			}
			set
			{
				this._Albums.Assign(value);
			}
		}
		
		/// <summary>
		/// Comments written by this user; because Comment.UserId is nullable, a comment can also
		/// belong to no user at all.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Comment", Storage="_Comments", ThisKey="UserId", OtherKey="UserId")]
		public EntitySet<Comment> Comments
		{
			get
			{
				return this._Comments;
			}
			set
			{
				this._Comments.Assign(value);
			}
		}
		
		/// <summary>
		/// Joins UserId to RecoveringRequest.RecoveringUserId, a column named differently from the
		/// key it matches.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_RecoveringRequest", Storage="_RecoveringRequests", ThisKey="UserId", OtherKey="RecoveringUserId")]
		public EntitySet<RecoveringRequest> RecoveringRequests
		{
			get
			{
				return this._RecoveringRequests;
			}
			set
			{
				this._RecoveringRequests.Assign(value);
			}
		}
		
		/// <summary>
		/// Foreign-key side of Role_User: assigning a role sets RoleName from it and enlists this
		/// user in the role's Users set.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_User", Storage="_Role", ThisKey="RoleName", OtherKey="RoleName", IsForeignKey=true)]
		public Role Role
		{
			get
			{
				return this._Role.Entity;
			}
			set
			{
				Role previousValue = this._Role.Entity;
				// Same steps as the other reference setters: leave the old role's set, take the
				// new one, add to its set and copy its key.
				if (((previousValue != value) 
							|| (this._Role.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before Remove so the nested Role = null from detach_Users finds
						// nothing to change and returns.
						this._Role.Entity = null;
						previousValue.Users.Remove(this);
					}
					this._Role.Entity = value;
					if ((value != null))
					{
						value.Users.Add(this);
						// Direct field write; the RoleName property would throw here because the
						// reference now holds a value.
						this._RoleName = value.RoleName;
					}
					else
					{
						// Clearing the role leaves RoleName null.
						this._RoleName = default(string);
					}
					this.SendPropertyChanged("Role");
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
		
		/// <summary>
		/// Adding an album to Albums points the album's User here, which copies this UserId into
		/// Album.UserId.
		/// </summary>
		private void attach_Albums(Album entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		/// <summary>
		/// Removing an album sets its User to null, which resets Album.UserId to Guid.Empty.
		/// </summary>
		private void detach_Albums(Album entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		private void attach_Comments(Comment entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		/// <summary>
		/// Removing a comment clears Comment.User, which sets the comment's nullable UserId to null
		/// rather than Guid.Empty.
		/// </summary>
		private void detach_Comments(Comment entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		/// <summary>
		/// Adding a recovery request points it at this user and copies UserId into
		/// RecoveringUserId; removing it resets that id to Guid.Empty.
		/// </summary>
		private void attach_RecoveringRequests(RecoveringRequest entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		private void detach_RecoveringRequests(RecoveringRequest entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Albums")]
	public partial class Album : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key; photos join to it through Photo.AlbumId.
		/// </summary>
		private System.Guid _AlbumId;
		
		/// <summary>
		/// Owner's id; the User setter keeps it equal to the owner's UserId.
		/// </summary>
		private System.Guid _UserId;
		
		private string _AlbumTitle;
		
		/// <summary>
		/// Optional text of up to 1000 characters.
		/// </summary>
		private string _AlbumDescription;
		
		private System.DateTime _AlbumCreationDate;
		
		/// <summary>
		/// Nullable: null means no modification time is stored.
		/// </summary>
		private System.Nullable<System.DateTime> _AlbumModificationDate;
		
		private bool _Recommended;
		
		/// <summary>
		/// Photos in the album; the callbacks keep each Photo.Album pointing here and its AlbumId
		/// in step.
		/// </summary>
		private EntitySet<Photo> _Photos;
		
		private EntityRef<User> _User;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnAlbumIdChanging(System.Guid value);
    partial void OnAlbumIdChanged();
    partial void OnUserIdChanging(System.Guid value);
    partial void OnUserIdChanged();
    partial void OnAlbumTitleChanging(string value);
    partial void OnAlbumTitleChanged();
    partial void OnAlbumDescriptionChanging(string value);
    partial void OnAlbumDescriptionChanged();
    partial void OnAlbumCreationDateChanging(System.DateTime value);
    partial void OnAlbumCreationDateChanged();
    partial void OnAlbumModificationDateChanging(System.Nullable<System.DateTime> value);
    partial void OnAlbumModificationDateChanged();
    partial void OnRecommendedChanging(bool value);
    partial void OnRecommendedChanged();
    #endregion
		
		public Album()
		{
			this._Photos = new EntitySet<Photo>(new Action<Photo>(this.attach_Photos), new Action<Photo>(this.detach_Photos));
			this._User = default(EntityRef<User>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlbumId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid AlbumId
		{
			get
			{
				return this._AlbumId;
			}
			set
			{
				if ((this._AlbumId != value))
				{
					this.OnAlbumIdChanging(value);
					this.SendPropertyChanging();
					this._AlbumId = value;
					this.SendPropertyChanged("AlbumId");
					this.OnAlbumIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserId", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid UserId
		{
			get
			{
				return this._UserId;
			}
			set
			{
				if ((this._UserId != value))
				{
					// Throws once the User reference holds a value; transfer an album to another
					// owner by assigning User.
					if (this._User.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnUserIdChanging(value);
					this.SendPropertyChanging();
					this._UserId = value;
					this.SendPropertyChanged("UserId");
					this.OnUserIdChanged();
				}
			}
		}
		
		/// <summary>
		/// Up to 100 characters and never null; Default shows it as the text of the recommended
		/// album link.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlbumTitle", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string AlbumTitle
		{
			get
			{
				return this._AlbumTitle;
			}
			set
			{
				if ((this._AlbumTitle != value))
				{
					this.OnAlbumTitleChanging(value);
					this.SendPropertyChanging();
					this._AlbumTitle = value;
					this.SendPropertyChanged("AlbumTitle");
					this.OnAlbumTitleChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlbumDescription", DbType="NVarChar(1000)")]
		public string AlbumDescription
		{
			get
			{
				return this._AlbumDescription;
			}
			set
			{
				if ((this._AlbumDescription != value))
				{
					this.OnAlbumDescriptionChanging(value);
					this.SendPropertyChanging();
					this._AlbumDescription = value;
					this.SendPropertyChanged("AlbumDescription");
					this.OnAlbumDescriptionChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlbumCreationDate", DbType="DateTime NOT NULL")]
		public System.DateTime AlbumCreationDate
		{
			get
			{
				return this._AlbumCreationDate;
			}
			set
			{
				if ((this._AlbumCreationDate != value))
				{
					this.OnAlbumCreationDateChanging(value);
					this.SendPropertyChanging();
					this._AlbumCreationDate = value;
					this.SendPropertyChanged("AlbumCreationDate");
					this.OnAlbumCreationDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlbumModificationDate", DbType="DateTime")]
		public System.Nullable<System.DateTime> AlbumModificationDate
		{
			get
			{
				return this._AlbumModificationDate;
			}
			set
			{
				// Comparison on a nullable value: null against null counts as no change, while
				// null against a date is a change.
				if ((this._AlbumModificationDate != value))
				{
					this.OnAlbumModificationDateChanging(value);
					this.SendPropertyChanging();
					this._AlbumModificationDate = value;
					this.SendPropertyChanged("AlbumModificationDate");
					this.OnAlbumModificationDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Recommended", DbType="Bit NOT NULL")]
		public bool Recommended
		{
			get
			{
				return this._Recommended;
			}
			set
			{
				if ((this._Recommended != value))
				{
					this.OnRecommendedChanging(value);
					this.SendPropertyChanging();
					this._Recommended = value;
					this.SendPropertyChanged("Recommended");
					this.OnRecommendedChanged();
				}
			}
		}
		
		/// <summary>
		/// Album_Photo joins AlbumId to Photo.AlbumId; Photo.Album owns the key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Album_Photo", Storage="_Photos", ThisKey="AlbumId", OtherKey="AlbumId")]
		public EntitySet<Photo> Photos
		{
			get
			{
				return this._Photos;
			}
			set
			{
				this._Photos.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Album", Storage="_User", ThisKey="UserId", OtherKey="UserId", IsForeignKey=true)]
		public User User
		{
			get
			{
				return this._User.Entity;
			}
			set
			{
				User previousValue = this._User.Entity;
				// Moving an album leaves the old owner's Albums set, joins the new owner's and
				// copies the new owner's UserId.
				if (((previousValue != value) 
							|| (this._User.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before Remove so the nested User = null from detach_Albums sees
						// no change and returns.
						this._User.Entity = null;
						previousValue.Albums.Remove(this);
					}
					this._User.Entity = value;
					if ((value != null))
					{
						value.Albums.Add(this);
						// Field write, since the UserId property would throw now that User holds a
						// value.
						this._UserId = value.UserId;
					}
					else
					{
						// Clearing the owner leaves Guid.Empty in UserId.
						this._UserId = default(System.Guid);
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
		
		/// <summary>
		/// Adding a photo to Photos sets Photo.Album, which copies this AlbumId into the photo.
		/// </summary>
		private void attach_Photos(Photo entity)
		{
			this.SendPropertyChanging();
			entity.Album = this;
		}
		
		/// <summary>
		/// Removing a photo clears Photo.Album and resets its AlbumId to Guid.Empty.
		/// </summary>
		private void detach_Photos(Photo entity)
		{
			this.SendPropertyChanging();
			entity.Album = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Photos")]
	public partial class Photo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key; Default and My/Album build the photo pipe and photo page URLs from it.
		/// </summary>
		private System.Guid _PhotoId;
		
		/// <summary>
		/// Owning album's id; the Album setter keeps it equal to Album.AlbumId.
		/// </summary>
		private System.Guid _AlbumId;
		
		private string _PhotoTitle;
		
		private string _PhotoDescription;
		
		/// <summary>
		/// The full image and the thumbnail each carry their own content type, stored next to their
		/// bytes.
		/// </summary>
		private string _PhotoContentType;
		
		/// <summary>
		/// Full image bytes; required.
		/// </summary>
		private System.Data.Linq.Binary _PhotoData;
		
		private string _PhotoThumbnailContentType;
		
		/// <summary>
		/// Thumbnail bytes, kept in the same row as the full image.
		/// </summary>
		private System.Data.Linq.Binary _PhotoThumbnailData;
		
		private System.DateTime _PhotoCreationDate;
		
		/// <summary>
		/// My/Album disables the cover button for a photo with this flag set.
		/// </summary>
		private bool _IsAlbumCover;
		
		private bool _IsBanned;
		
		private bool _IsPromoted;
		
		/// <summary>
		/// Comments on this photo; the callbacks keep each Comment.Photo and PhotoId pointing here.
		/// </summary>
		private EntitySet<Comment> _Comments;
		
		private EntityRef<Album> _Album;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnPhotoIdChanging(System.Guid value);
    partial void OnPhotoIdChanged();
    partial void OnAlbumIdChanging(System.Guid value);
    partial void OnAlbumIdChanged();
    partial void OnPhotoTitleChanging(string value);
    partial void OnPhotoTitleChanged();
    partial void OnPhotoDescriptionChanging(string value);
    partial void OnPhotoDescriptionChanged();
    partial void OnPhotoContentTypeChanging(string value);
    partial void OnPhotoContentTypeChanged();
    partial void OnPhotoDataChanging(System.Data.Linq.Binary value);
    partial void OnPhotoDataChanged();
    partial void OnPhotoThumbnailContentTypeChanging(string value);
    partial void OnPhotoThumbnailContentTypeChanged();
    partial void OnPhotoThumbnailDataChanging(System.Data.Linq.Binary value);
    partial void OnPhotoThumbnailDataChanged();
    partial void OnPhotoCreationDateChanging(System.DateTime value);
    partial void OnPhotoCreationDateChanged();
    partial void OnIsAlbumCoverChanging(bool value);
    partial void OnIsAlbumCoverChanged();
    partial void OnIsBannedChanging(bool value);
    partial void OnIsBannedChanged();
    partial void OnIsPromotedChanging(bool value);
    partial void OnIsPromotedChanged();
    #endregion
		
		public Photo()
		{
			this._Comments = new EntitySet<Comment>(new Action<Comment>(this.attach_Comments), new Action<Comment>(this.detach_Comments));
			this._Album = default(EntityRef<Album>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhotoId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid PhotoId
		{
			get
			{
				return this._PhotoId;
			}
			set
			{
				if ((this._PhotoId != value))
				{
					this.OnPhotoIdChanging(value);
					this.SendPropertyChanging();
					this._PhotoId = value;
					this.SendPropertyChanged("PhotoId");
					this.OnPhotoIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlbumId", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid AlbumId
		{
			get
			{
				return this._AlbumId;
			}
			set
			{
				if ((this._AlbumId != value))
				{
					// Throws when Album is loaded or assigned; move a photo to another album by
					// assigning Album.
					if (this._Album.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnAlbumIdChanging(value);
					this.SendPropertyChanging();
					this._AlbumId = value;
					this.SendPropertyChanged("AlbumId");
					this.OnAlbumIdChanged();
				}
			}
		}
		
		/// <summary>
		/// Optional, up to 200 characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhotoTitle", DbType="NVarChar(200)")]
		public string PhotoTitle
		{
			get
			{
				return this._PhotoTitle;
			}
			set
			{
				if ((this._PhotoTitle != value))
				{
					this.OnPhotoTitleChanging(value);
					this.SendPropertyChanging();
					this._PhotoTitle = value;
					this.SendPropertyChanged("PhotoTitle");
					this.OnPhotoTitleChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhotoDescription", DbType="NVarChar(1000)")]
		public string PhotoDescription
		{
			get
			{
				return this._PhotoDescription;
			}
			set
			{
				if ((this._PhotoDescription != value))
				{
					this.OnPhotoDescriptionChanging(value);
					this.SendPropertyChanging();
					this._PhotoDescription = value;
					this.SendPropertyChanged("PhotoDescription");
					this.OnPhotoDescriptionChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhotoContentType", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string PhotoContentType
		{
			get
			{
				return this._PhotoContentType;
			}
			set
			{
				if ((this._PhotoContentType != value))
				{
					this.OnPhotoContentTypeChanging(value);
					this.SendPropertyChanging();
					this._PhotoContentType = value;
					this.SendPropertyChanged("PhotoContentType");
					this.OnPhotoContentTypeChanged();
				}
			}
		}
		
		/// <summary>
		/// VarBinary(MAX), required, and excluded from the update concurrency check, so saving
		/// other changes does not compare the image bytes.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhotoData", DbType="VarBinary(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary PhotoData
		{
			get
			{
				return this._PhotoData;
			}
			set
			{
				// Binary compares by content, so re-assigning identical bytes raises no events.
				if ((this._PhotoData != value))
				{
					this.OnPhotoDataChanging(value);
					this.SendPropertyChanging();
					this._PhotoData = value;
					this.SendPropertyChanged("PhotoData");
					this.OnPhotoDataChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhotoThumbnailContentType", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string PhotoThumbnailContentType
		{
			get
			{
				return this._PhotoThumbnailContentType;
			}
			set
			{
				if ((this._PhotoThumbnailContentType != value))
				{
					this.OnPhotoThumbnailContentTypeChanging(value);
					this.SendPropertyChanging();
					this._PhotoThumbnailContentType = value;
					this.SendPropertyChanged("PhotoThumbnailContentType");
					this.OnPhotoThumbnailContentTypeChanged();
				}
			}
		}
		
		/// <summary>
		/// Follows the same rules as PhotoData: required, compared by content, left out of
		/// concurrency checks.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhotoThumbnailData", DbType="VarBinary(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary PhotoThumbnailData
		{
			get
			{
				return this._PhotoThumbnailData;
			}
			set
			{
				if ((this._PhotoThumbnailData != value))
				{
					this.OnPhotoThumbnailDataChanging(value);
					this.SendPropertyChanging();
					this._PhotoThumbnailData = value;
					this.SendPropertyChanged("PhotoThumbnailData");
					this.OnPhotoThumbnailDataChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhotoCreationDate", DbType="DateTime NOT NULL")]
		public System.DateTime PhotoCreationDate
		{
			get
			{
				return this._PhotoCreationDate;
			}
			set
			{
				if ((this._PhotoCreationDate != value))
				{
					this.OnPhotoCreationDateChanging(value);
					this.SendPropertyChanging();
					this._PhotoCreationDate = value;
					this.SendPropertyChanged("PhotoCreationDate");
					this.OnPhotoCreationDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsAlbumCover", DbType="Bit NOT NULL")]
		public bool IsAlbumCover
		{
			get
			{
				return this._IsAlbumCover;
			}
			set
			{
				if ((this._IsAlbumCover != value))
				{
					this.OnIsAlbumCoverChanging(value);
					this.SendPropertyChanging();
					this._IsAlbumCover = value;
					this.SendPropertyChanged("IsAlbumCover");
					this.OnIsAlbumCoverChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsBanned", DbType="Bit NOT NULL")]
		public bool IsBanned
		{
			get
			{
				return this._IsBanned;
			}
			set
			{
				if ((this._IsBanned != value))
				{
					this.OnIsBannedChanging(value);
					this.SendPropertyChanging();
					this._IsBanned = value;
					this.SendPropertyChanged("IsBanned");
					this.OnIsBannedChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsPromoted", DbType="Bit NOT NULL")]
		public bool IsPromoted
		{
			get
			{
				return this._IsPromoted;
			}
			set
			{
				if ((this._IsPromoted != value))
				{
					this.OnIsPromotedChanging(value);
					this.SendPropertyChanging();
					this._IsPromoted = value;
					this.SendPropertyChanged("IsPromoted");
					this.OnIsPromotedChanged();
				}
			}
		}
		
		/// <summary>
		/// Photo_Comment joins PhotoId to Comment.PhotoId.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Photo_Comment", Storage="_Comments", ThisKey="PhotoId", OtherKey="PhotoId")]
		public EntitySet<Comment> Comments
		{
			get
			{
				return this._Comments;
			}
			set
			{
				this._Comments.Assign(value);
			}
		}
		
		/// <summary>
		/// Foreign-key side of Album_Photo; assigning an album moves the photo into its Photos set
		/// and copies AlbumId.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Album_Photo", Storage="_Album", ThisKey="AlbumId", OtherKey="AlbumId", IsForeignKey=true)]
		public Album Album
		{
			get
			{
				return this._Album.Entity;
			}
			set
			{
				Album previousValue = this._Album.Entity;
				if (((previousValue != value) 
							|| (this._Album.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared first so the nested Album = null from detach_Photos returns
						// without work.
						this._Album.Entity = null;
						previousValue.Photos.Remove(this);
					}
					this._Album.Entity = value;
					if ((value != null))
					{
						value.Photos.Add(this);
						// Field write, because the AlbumId property would throw once Album holds a
						// value.
						this._AlbumId = value.AlbumId;
					}
					else
					{
						// Clearing the album leaves Guid.Empty in AlbumId.
						this._AlbumId = default(System.Guid);
					}
					this.SendPropertyChanged("Album");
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
		
		/// <summary>
		/// Adding a comment here sets Comment.Photo and copies this PhotoId; removing one resets
		/// its PhotoId to Guid.Empty.
		/// </summary>
		private void attach_Comments(Comment entity)
		{
			this.SendPropertyChanging();
			entity.Photo = this;
		}
		
		private void detach_Comments(Comment entity)
		{
			this.SendPropertyChanging();
			entity.Photo = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Comments")]
	public partial class Comment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key; My/Comments.asmx parses it from a string before deleting.
		/// </summary>
		private System.Guid _CommentId;
		
		/// <summary>
		/// Nullable author id, so a comment can exist without any user.
		/// </summary>
		private System.Nullable<System.Guid> _UserId;
		
		/// <summary>
		/// Id of the photo commented on; required, unlike the author.
		/// </summary>
		private System.Guid _PhotoId;
		
		private System.DateTime _CommentDateTime;
		
		/// <summary>
		/// Optional text of up to 50 characters.
		/// </summary>
		private string _IpAddress;
		
		/// <summary>
		/// Comment text, up to 1000 characters, never null.
		/// </summary>
		private string _CommentContent;
		
		private EntityRef<User> _User;
		
		private EntityRef<Photo> _Photo;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnCommentIdChanging(System.Guid value);
    partial void OnCommentIdChanged();
    partial void OnUserIdChanging(System.Nullable<System.Guid> value);
    partial void OnUserIdChanged();
    partial void OnPhotoIdChanging(System.Guid value);
    partial void OnPhotoIdChanged();
    partial void OnCommentDateTimeChanging(System.DateTime value);
    partial void OnCommentDateTimeChanged();
    partial void OnIpAddressChanging(string value);
    partial void OnIpAddressChanged();
    partial void OnCommentContentChanging(string value);
    partial void OnCommentContentChanged();
    #endregion
		
		/// <summary>
		/// Both references start unassigned, so each key can be set directly until its reference
		/// gets a value.
		/// </summary>
		public Comment()
		{
			this._User = default(EntityRef<User>);
			this._Photo = default(EntityRef<Photo>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CommentId", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid CommentId
		{
			get
			{
				return this._CommentId;
			}
			set
			{
				if ((this._CommentId != value))
				{
					this.OnCommentIdChanging(value);
					this.SendPropertyChanging();
					this._CommentId = value;
					this.SendPropertyChanged("CommentId");
					this.OnCommentIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserId", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> UserId
		{
			get
			{
				return this._UserId;
			}
			set
			{
				// Comparison on a nullable Guid: assigning null over null is no change.
				if ((this._UserId != value))
				{
					// Throws once User holds a value; change the author through User.
					if (this._User.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnUserIdChanging(value);
					this.SendPropertyChanging();
					this._UserId = value;
					this.SendPropertyChanged("UserId");
					this.OnUserIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhotoId", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid PhotoId
		{
			get
			{
				return this._PhotoId;
			}
			set
			{
				if ((this._PhotoId != value))
				{
					// Throws once Photo holds a value; move a comment by assigning Photo.
					if (this._Photo.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnPhotoIdChanging(value);
					this.SendPropertyChanging();
					this._PhotoId = value;
					this.SendPropertyChanged("PhotoId");
					this.OnPhotoIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CommentDateTime", DbType="DateTime NOT NULL")]
		public System.DateTime CommentDateTime
		{
			get
			{
				return this._CommentDateTime;
			}
			set
			{
				if ((this._CommentDateTime != value))
				{
					this.OnCommentDateTimeChanging(value);
					this.SendPropertyChanging();
					this._CommentDateTime = value;
					this.SendPropertyChanged("CommentDateTime");
					this.OnCommentDateTimeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IpAddress", DbType="NVarChar(50)")]
		public string IpAddress
		{
			get
			{
				return this._IpAddress;
			}
			set
			{
				if ((this._IpAddress != value))
				{
					this.OnIpAddressChanging(value);
					this.SendPropertyChanging();
					this._IpAddress = value;
					this.SendPropertyChanged("IpAddress");
					this.OnIpAddressChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CommentContent", DbType="NVarChar(1000) NOT NULL", CanBeNull=false)]
		public string CommentContent
		{
			get
			{
				return this._CommentContent;
			}
			set
			{
				if ((this._CommentContent != value))
				{
					this.OnCommentContentChanging(value);
					this.SendPropertyChanging();
					this._CommentContent = value;
					this.SendPropertyChanged("CommentContent");
					this.OnCommentContentChanged();
				}
			}
		}
		
		/// <summary>
		/// Optional author side of User_Comment; the reference may stay null while the comment
		/// still has its photo.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_Comment", Storage="_User", ThisKey="UserId", OtherKey="UserId", IsForeignKey=true)]
		public User User
		{
			get
			{
				return this._User.Entity;
			}
			set
			{
				User previousValue = this._User.Entity;
				if (((previousValue != value) 
							|| (this._User.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._User.Entity = null;
						previousValue.Comments.Remove(this);
					}
					this._User.Entity = value;
					if ((value != null))
					{
						value.Comments.Add(this);
						// Field write; the UserId property would throw now that User holds a
						// value.
						this._UserId = value.UserId;
					}
					else
					{
						// Clearing the author stores null, because the key is nullable; the Photo
						// setter below falls back to Guid.Empty instead.
						this._UserId = default(System.Nullable<System.Guid>);
					}
					this.SendPropertyChanged("User");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Photo_Comment", Storage="_Photo", ThisKey="PhotoId", OtherKey="PhotoId", IsForeignKey=true)]
		public Photo Photo
		{
			get
			{
				return this._Photo.Entity;
			}
			set
			{
				Photo previousValue = this._Photo.Entity;
				if (((previousValue != value) 
							|| (this._Photo.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before Remove so the nested Photo = null from the photo's
						// detach_Comments returns without work.
						this._Photo.Entity = null;
						previousValue.Comments.Remove(this);
					}
					this._Photo.Entity = value;
					if ((value != null))
					{
						value.Comments.Add(this);
						this._PhotoId = value.PhotoId;
					}
					else
					{
						// Clearing the photo leaves Guid.Empty in PhotoId.
						this._PhotoId = default(System.Guid);
					}
					this.SendPropertyChanged("Photo");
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
