/*
 * Stores and looks up password recovery requests through one shared instance. AddNewRequest saves
 * a new row for the user, keyed by a fresh GUID and marked unused, and then emails the user.
 * GetRequest finds a request by that key. SetKeyUsed marks the request as used inside a context
 * the caller supplies, so the caller decides when the change is saved.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.BusinessLogics.Email;

namespace OpenPhotoAlbum.BusinessLogics
{
    /// <summary>
    /// RecoveringRequest 用ビジネスロジック。
    /// </summary>
    public class RecoveringRequestManager
    {
        #region Singleton and constructor

        /// <summary>
        /// パスワード再取得リクエスト用ビジネスロジックのシングルトンインスタンス。
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1724: TypeNamesShouldNotMatchNamespaces", Justification = "HttpPage.Requestの制約。")]
        private static readonly RecoveringRequestManager _instance = new RecoveringRequestManager();

        /// <summary>
        /// RecoveringRequestManager クラスのインスタンスを初期化します。
        /// シングルトンインスタンスを作成するため、外部からの呼び出しは禁止となります。
        /// </summary>
        private RecoveringRequestManager()
        {
        }

        /// <summary>
        /// シングルトンインスタンスを取得します。
        /// </summary>
        public static RecoveringRequestManager Instance
        {
            get { return _instance; }
        }

        #endregion Singleton and constructor

        #region Create, Read, Update

        /// <summary>
        /// 当該ユーザの新たな要求を作成します。
        /// </summary>
        /// <param name="user">対象ユーザ。</param>
        /// <returns>作成に成功した場合は true。</returns>
        public bool AddNewRequest(User user)
        {
            // 新規レコードを作成
            var recovery = new RecoveringRequest();
            // The random GUID becomes the key that GetRequest and SetKeyUsed search on.
            recovery.RecoveringKey = System.Guid.NewGuid();
            recovery.RecoveringUserId = user.UserId;
            // The request time is stored in UTC, not server local time.
            recovery.RecoveringRequestDate = System.DateTime.UtcNow;
            recovery.Used = false;

            // 当該ユーザのパスワード再取得のためのキーを作成
            var dc = new DbLinqClassesDataContext();
            dc.RecoveringRequests.InsertOnSubmit(recovery);
            // The row is committed before any mail is sent, so it stays stored even if sending
            // fails. Database errors here are not caught and propagate to the caller.
            dc.SubmitChanges();

            // ユーザへメールを送信
            var content = new EmailPasswordRecoveryContentBuilders(recovery);
            var mail = new EmailHtmlMessageBuilder(user.UserEmail);
            var client = new EmailDefaultSmtpClientBuilder();

            // Any exception from sending turns into a false return, while the saved request
            // remains in the table with Used set to false.
            try
            {
                EmailSender.Send(content, mail, client);
            }
            catch (System.Exception)
            {
                return false;
            }

            // 戻り値。
            return true;
        }

        /// <summary>
        /// 当該キーに関連付けられた要求を取得します。
        /// </summary>
        /// <param name="key">要求キー。</param>
        /// <returns>取得してきた要求。</returns>
        public RecoveringRequest GetRequest(System.Guid key)
        {
            // A new context is created for each call, so the returned entity is tracked by a
            // context the caller never sees.
            return this.GetRequest(key, new DbLinqClassesDataContext());
        }

        /// <summary>
        /// 当該キーに関連付けられた要求を取得します。
        /// </summary>
        /// <param name="key">要求キー。</param>
        /// <param name="context">データベースコンテキスト。</param>
        /// <returns>取得してきた要求。</returns>
        public RecoveringRequest GetRequest(System.Guid key, DbLinqClassesDataContext context)
        {
            var recoveries = from r in context.RecoveringRequests
                             where r.RecoveringKey == key
                             select r;

            // When no row matches the key, the result is null. This check and First() each run
            // their own query.
            if (recoveries == null || recoveries.Count() == 0)
            {
                return null;
            }

            // If more than one row shared the key, the first one returned would be used.
            return recoveries.First();
        }

        /// <summary>
        /// 当該キーに関連付けられた要求を使用済みとして更新します。
        /// </summary>
        /// <param name="context">DB アクセス用コンテキスト。</param>
        /// <param name="key">要求キー。</param>
        public void SetKeyUsed(DbLinqClassesDataContext context, System.Guid key)
        {
            // The lookup uses the caller's context so that the change below is tracked by it.
            RecoveringRequest recovery = this.GetRequest(key, context);
            if (recovery == null)
            {
                // An unknown key throws instead of returning quietly.
                throw new InvalidKeyException();
            }

            // Only the tracked entity changes here; the database is updated when the caller calls
            // SubmitChanges on the same context.
            recovery.Used = true;
        }

        #endregion Create, Read, Update
    }
}
