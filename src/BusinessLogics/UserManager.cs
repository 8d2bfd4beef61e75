/*
 * Manages user accounts over a LINQ to SQL data context. It handles lookups by id, by name or by
 * name plus email, registration, promotion to administrator, password, email and icon updates,
 * log-on checks and user name screening. Callers reach one shared instance through Instance. Most
 * public methods open their own DbLinqClassesDataContext, while the overloads that take a context
 * let a caller group reads and writes under one SubmitChanges. Registration, password changes and
 * email changes are reported to ActionManager after the save returns.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using OpenPhotoAlbum.DbAccess;

namespace OpenPhotoAlbum.BusinessLogics
{
	public class UserManager
	{
		#region Constants

		/// <summary>
		/// Maximum lengths in characters, checked by the IsXTooLong methods with a strict
		/// greater-than, so a 45-character name passes and a 46-character one fails.
		/// </summary>
		private const int USERNAME_MAX_LENGTH = 45;
		private const int PASSWORD_MAX_LENGTH = 45;
		private const int EMAIL_MAX_LENGTH = 180;

		#endregion

		#region Singleton and it's relevant

		/// <summary>
		/// Created once when the type is initialized; the private constructor keeps every caller on
		/// this one instance, so the illegalWords cache below is shared by all of them.
		/// </summary>
		static readonly UserManager _instance = new UserManager();

		private UserManager()
		{
			
		}

		public static UserManager Instance
		{
			get { return _instance; }
		}

		#endregion

		#region Queries

		/// <summary>
		/// Matches the id exactly and returns the first match, or null when there is none. Count
		/// and First each run a query on the given context, so the returned entity is tracked by
		/// that context and can be changed and saved through it.
		/// </summary>
		public User GetUser(DbLinqClassesDataContext context, Guid userId)
		{
			IQueryable<User> users = context.Users.Where(u => u.UserId.Equals(userId));
			if (users != null && users.Count() > 0)
			{
				return users.First();
			}
			else
			{
				return null;
			}
		}

		public User GetUser(DbLinqClassesDataContext context, string userName)
		{
			// Both sides are lower-cased, so "Alice" and "alice" find the same user.
			IQueryable<User> users = context.Users.Where(u => u.UserName.ToLower() == userName.ToLower());
			if (users != null && users.Count() > 0)
			{
				return users.First();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Opens a fresh context that the caller never sees, so the returned entity suits reading
		/// rather than saving changes.
		/// </summary>
		public User GetUser(Guid userId)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			return GetUser(context, userId);
		}

		public User GetUser(string userName)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			return GetUser(context, userName);
		}

		public User GetUserByEmail(string userName, string userEmail)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			// Needs both name and email to match, ignoring case, and skips users with no email;
			// returns null when no such user exists.
			IQueryable<User> usersWithSameNameOrEmail = context.Users.Where(u => (u.UserEmail != null && u.UserName.ToLower() == userName.ToLower() && u.UserEmail.ToLower() == userEmail.ToLower()));
			if (usersWithSameNameOrEmail == null || usersWithSameNameOrEmail.Count() == 0)
			{
				return null;
			}
			else
			{
				return usersWithSameNameOrEmail.First();
			}
		}

		public IQueryable<User> GetUsers()
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			// Returns a deferred query; it runs against the context made here only when the caller
			// enumerates or counts it.
			IQueryable<User> users = context.Users.Select(u => u);
			return users;
		}

		#endregion

		public bool IsUserNameUsed(string userName)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			return GetUser(context, userName) != null;
		}

		#region Operations

		/// <summary>
		/// New users start with role CommonUser, a log-on count of 1 and the same UtcNow value for
		/// registration and last log-on date.
		/// </summary>
		public Guid CreateNewUser(string userName, string userPassword, string userEmail)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();

			User newUser = new User();
			newUser.UserId = Guid.NewGuid();
			newUser.UserName = userName;
			newUser.UserPassword = userPassword;
			newUser.UserEmail = userEmail;
			newUser.UserRegDate = DateTime.UtcNow;
			newUser.UserLastLogOnDate = newUser.UserRegDate;
			newUser.UserTotalLogOnCount = 1;
			newUser.RoleName = RoleNames.CommonUser;

			context.Users.InsertOnSubmit(newUser);
			context.SubmitChanges();

			// Runs only after SubmitChanges returns, so a failed insert leaves no registration
			// record.
			ActionManager.Instance.AddUserRegisteration(userName);

			return newUser.UserId;
		}

		public void PromoteUserToAdministrator(Guid userId)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			// The role is read through the same context as the user, because LINQ to SQL
			// associations link entities tracked by one context.
			Role administratorRole = GetRole(context, RoleNames.Administrator);
			if (administratorRole == null)
			{
				// Thrown before any change to the user when no Administrator role row exists.
				throw new RoleNotFoundException();
			}

			User user = GetUser(context, userId);
			user.Role = administratorRole;
			context.SubmitChanges();
		}

		public void DeleteUser(Guid userId)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			User user = GetUser(context, userId);
			// An unknown id is a silent no-op.
			if (user != null)
			{
				context.Users.DeleteOnSubmit(user);
				context.SubmitChanges();
			}
		}

		// Be invoked everytime user log on
		public void UpdateLastLogonDate(Guid userId)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			User user = GetUser(context, userId);
			user.UserLastLogOnDate = DateTime.UtcNow;
			context.SubmitChanges();
		}

		/// <summary>
		/// Saves through its own context, then reads the user again with a fresh context to get the
		/// name for the ActionManager record.
		/// </summary>
		public void ChangePassword(Guid userId, string newPassword)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			ChangePassword(context, userId, newPassword);
			context.SubmitChanges();

			ActionManager.Instance.AddPasswordChange(UserManager.Instance.GetUser(userId).UserName);
		}

		/// <summary>
		/// Only changes the tracked entity; nothing is saved until the caller calls SubmitChanges
		/// on the same context.
		/// </summary>
		public void ChangePassword(DbLinqClassesDataContext context, Guid userId, string newPassword)
		{
			User user = GetUser(context, userId);
			user.UserPassword = newPassword;
		}

		public void ChangeEmail(Guid userId, string newEmail)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			User user = GetUser(context, userId);
			user.UserEmail = newEmail;
			context.SubmitChanges();

			ActionManager.Instance.AddEmailChange(user.UserName, newEmail);
		}

		public bool ValidateUser(string userName, string password)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			// Compares the name ignoring case and the password exactly. It is true only when
			// exactly one row matches, so both zero matches and two rows with the same name and
			// password give false.
			IQueryable<User> users = context.Users.Where(u => u.UserName.ToLower() == userName.ToLower() && u.UserPassword == password);
			return users != null && users.Count() == 1;
		}

		public bool IsAdministrator(string userName)
		{
			return IsInRole(userName, RoleNames.Administrator);
		}

		public bool IsUser(string userName)
		{
			return IsInRole(userName, RoleNames.CommonUser);
		}

		/// <summary>
		/// Looks the user up by name in a new context and returns false for an unknown name.
		/// Otherwise it compares the stored role name ignoring case, so "administrator" matches
		/// Administrator.
		/// </summary>
		private bool IsInRole(string userName, string roleName)
		{
			User user = GetUser(userName);
			return user != null && user.RoleName.Equals(roleName, StringComparison.InvariantCultureIgnoreCase);
		}

		private Role GetRole(DbLinqClassesDataContext context, string roleName)
		{
			IQueryable<Role> roles = context.Roles.Where(r => r.RoleName.Equals(roleName));
			if (roles != null && roles.Count() > 0)
			{
				return roles.First();
			}
			else
			{
				return null;
			}
		}

		public void UpdateUserIcon(Guid userId, byte[] userIcon)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			User user = GetUser(context, userId);
			// Binary wraps the byte array for the image column before saving.
			user.UserIcon = new System.Data.Linq.Binary(userIcon);
			context.SubmitChanges();
		}

		#endregion

		#region Helper getters

		public bool IsUserLoggedIn
		{
			// Reads the identity of the current HTTP request, so it works only while a request is
			// being served.
			get { return !string.IsNullOrEmpty(System.Web.HttpContext.Current.User.Identity.Name); }
		}

		public int GetUserPhotoCount(Guid userId)
		{
			DbLinqClassesDataContext context = new DbLinqClassesDataContext();
			// Counts the photos whose album belongs to the user, through the Photo to Album
			// association, as a single count query.
			IQueryable<Guid> photoIds = context.Photos
				.Where(p => p.Album.UserId.Equals(userId))
				.Select(p => p.PhotoId);
			return photoIds.Count();
		}

		public int GetUserCommentCount(Guid userId)
		{
			// Loads the user, then counts its Comments association.
			return GetUser(userId).Comments.Count;
		}

		#endregion

		#region User name check

		/// <summary>
		/// Holds the words from both filter lists, loaded on first use and kept for the life of the
		/// shared instance.
		/// </summary>
		private List<string> illegalWords;

		public bool IsUserNameLegal(string userName)
		{
			if (illegalWords == null)
			{
				// Filled in a local list and published whole, so a concurrent caller never sees it half built.
				List<string> words = new List<string>();
				
				string filter = FilterConfigReader.Instance.ReadGeneralFilter();
				// Each filter is a '|'-separated list, so "a||b" yields "a", "" and "b"; the empty
				// entry is skipped later.
				foreach (string word in filter.Split('|'))
				{
					words.Add(word);
				}
				filter = FilterConfigReader.Instance.ReadUserNameFilter();
				foreach (string word in filter.Split('|'))
				{
					words.Add(word);
				}
				illegalWords = words;
			}

			// Only the user name is lower-cased, and each word is tested as a plain substring.
			// With the word "abc", the name "xABCy" becomes "xabcy" and is rejected.
			userName = userName.ToLower();
			foreach (string word in illegalWords)
			{
				// An empty word is skipped
				if (!string.IsNullOrEmpty(word) && userName.Contains(word))
				{
					return false;
				}
			}

			return true;
		}

		public bool IsUserNameTooLong(string userName)
		{
			return userName.Length > USERNAME_MAX_LENGTH;
		}

		public bool IsPasswordTooLong(string password)
		{
			return password.Length > PASSWORD_MAX_LENGTH;
		}

		public bool IsEmailTooLong(string email)
		{
			return email.Length > EMAIL_MAX_LENGTH;
		}

		#endregion
	}
}
