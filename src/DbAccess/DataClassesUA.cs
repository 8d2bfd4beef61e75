/*
 * Maps two tables, dbo.Actions and dbo.IpAddresses, to LINQ to SQL entity classes, and reaches
 * them through a DataContext whose connection string comes from the application configuration.
 * Callers query or insert rows through the Actions and IpAddresses tables of one context instance,
 * and that context writes tracked changes when its changes are submitted. Every property setter
 * raises PropertyChanging before it stores a new value and PropertyChanged after, which is how a
 * tracking context learns which entities changed. Partial hook methods let another part of each
 * class react to creation and to each property change.
 */
namespace OpenPhotoAlbum.DbAccess
{
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.ComponentModel;
    using System;
    
	/// <summary>
	/// The action log and the blocked addresses, on the same database as DbLinqClassesDataContext.
	/// </summary>
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="db")]
	public class DataClassesUADataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// One attribute-based mapping is shared by every instance of the context, so the mapping
		/// attributes on Action and IpAddress are read once rather than once per context.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
        /// <summary>
        /// Each instance gets its own connection from the dbConnectionString entry. If that entry
        /// is missing, the indexer yields null and the constructor throws NullReferenceException
        /// before any query runs.
        /// </summary>
        public DataClassesUADataContext() :
                base(global::System.Configuration.ConfigurationManager.ConnectionStrings["dbConnectionString"].ConnectionString, mappingSource)
        {
        }
		
		/// <summary>
		/// Returns a query root each time it is read. No rows are fetched until a query built on it
		/// is enumerated, and entities read through this context are tracked by it.
		/// </summary>
		public System.Data.Linq.Table<OpenPhotoAlbum.DbAccess.Action> Actions
		{
			get
			{
				return this.GetTable<OpenPhotoAlbum.DbAccess.Action>();
			}
		}
		
		public System.Data.Linq.Table<OpenPhotoAlbum.DbAccess.IpAddress> IpAddresses
		{
			get
			{
				return this.GetTable<OpenPhotoAlbum.DbAccess.IpAddress>();
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Actions")]
	public partial class Action : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// PropertyChanging is raised with this one shared argument and its empty property name, so
		/// listeners learn only that some property of the entity is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _Id;
		
		private string _IpAddress;
		
		private string _ActionType;
		
		private string _ActionData1;
		
		private string _ActionData2;
		
		private string _ActionData3;
		
		private System.DateTime _ActionTime;
		
    #region Extensibility Method Definitions
    /// <summary>
    /// A partial method with no implementing part does nothing, and its arguments are not
    /// evaluated. Implement OnXxxChanging in another part of the class to inspect or reject a value
    /// before it is stored.
    /// </summary>
    partial void OnCreated();
    partial void OnIdChanging(System.Guid value);
    partial void OnIdChanged();
    partial void OnIpAddressChanging(string value);
    partial void OnIpAddressChanged();
    partial void OnActionTypeChanging(string value);
    partial void OnActionTypeChanged();
    partial void OnActionData1Changing(string value);
    partial void OnActionData1Changed();
    partial void OnActionData2Changing(string value);
    partial void OnActionData2Changed();
    partial void OnActionData3Changing(string value);
    partial void OnActionData3Changed();
    partial void OnActionTimeChanging(System.DateTime value);
    partial void OnActionTimeChanged();
    #endregion
		
		public Action()
		{
			OnCreated();
		}
		
		/// <summary>
		/// The key is not generated by the database, so code that inserts an Action must assign a
		/// Guid first. Two rows with the same value break the primary key.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// Assigning an equal value raises nothing. The order matters: SendPropertyChanging
				// runs before the field is written so that a tracking context can copy the
				// original values first. If it came after the assignment, the copy would already
				// hold the new value and the update would go unseen.
				if ((this._Id != value))
				{
					this.OnIdChanging(value);
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		/// <summary>
		/// This column may be null. The 50-character limit is not checked here, so a longer string
		/// fails only when the changes are written to the database.
		/// </summary>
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionType", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string ActionType
		{
			get
			{
				return this._ActionType;
			}
			set
			{
				if ((this._ActionType != value))
				{
					this.OnActionTypeChanging(value);
					this.SendPropertyChanging();
					this._ActionType = value;
					this.SendPropertyChanged("ActionType");
					this.OnActionTypeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionData1", DbType="NVarChar(1000)")]
		public string ActionData1
		{
			get
			{
				return this._ActionData1;
			}
			set
			{
				if ((this._ActionData1 != value))
				{
					this.OnActionData1Changing(value);
					this.SendPropertyChanging();
					this._ActionData1 = value;
					this.SendPropertyChanged("ActionData1");
					this.OnActionData1Changed();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionData2", DbType="NVarChar(1000)")]
		public string ActionData2
		{
			get
			{
				return this._ActionData2;
			}
			set
			{
				if ((this._ActionData2 != value))
				{
					this.OnActionData2Changing(value);
					this.SendPropertyChanging();
					this._ActionData2 = value;
					this.SendPropertyChanged("ActionData2");
					this.OnActionData2Changed();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionData3", DbType="NVarChar(1000)")]
		public string ActionData3
		{
			get
			{
				return this._ActionData3;
			}
			set
			{
				if ((this._ActionData3 != value))
				{
					this.OnActionData3Changing(value);
					this.SendPropertyChanging();
					this._ActionData3 = value;
					this.SendPropertyChanged("ActionData3");
					this.OnActionData3Changed();
				}
			}
		}
		
		/// <summary>
		/// This must be assigned before insert. The default DateTime.MinValue lies before the
		/// earliest value a SQL Server datetime column can hold, so writing an unset value fails.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionTime", DbType="DateTime NOT NULL")]
		public System.DateTime ActionTime
		{
			get
			{
				return this._ActionTime;
			}
			set
			{
				if ((this._ActionTime != value))
				{
					this.OnActionTimeChanging(value);
					this.SendPropertyChanging();
					this._ActionTime = value;
					this.SendPropertyChanged("ActionTime");
					this.OnActionTimeChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// The method is virtual so a derived class can change how notifications are raised. The
		/// null check skips the work while nothing, such as a tracking context, has subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, this one carries the property's name, in a new argument
		/// object on each call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.IpAddresses")]
	public partial class IpAddress : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private string _Address;
		
		private System.DateTime _StartingDate;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnIdChanging(int value);
    partial void OnIdChanged();
    partial void OnAddressChanging(string value);
    partial void OnAddressChanged();
    partial void OnStartingDateChanging(System.DateTime value);
    partial void OnStartingDateChanged();
    #endregion
		
		public IpAddress()
		{
			OnCreated();
		}
		
		/// <summary>
		/// The database assigns the identity value, and AutoSync.OnInsert makes LINQ to SQL read it
		/// back into Id after the insert. A value set before inserting is therefore not the one
		/// that gets stored.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this.OnIdChanging(value);
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Address
		{
			get
			{
				return this._Address;
			}
			set
			{
				if ((this._Address != value))
				{
					this.OnAddressChanging(value);
					this.SendPropertyChanging();
					this._Address = value;
					this.SendPropertyChanged("Address");
					this.OnAddressChanged();
				}
			}
		}
		
		/// <summary>
		/// The same rule as ActionTime applies: left unset, the default DateTime.MinValue cannot be
		/// stored.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartingDate", DbType="DateTime NOT NULL")]
		public System.DateTime StartingDate
		{
			get
			{
				return this._StartingDate;
			}
			set
			{
				if ((this._StartingDate != value))
				{
					this.OnStartingDateChanging(value);
					this.SendPropertyChanging();
					this._StartingDate = value;
					this.SendPropertyChanged("StartingDate");
					this.OnStartingDateChanged();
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
}
