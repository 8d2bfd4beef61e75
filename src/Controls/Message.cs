/*
 * A label that hides itself whenever its text is empty and, just before rendering, picks a success
 * or failure CSS class from a type code stored in view state. Because init clears the text, the
 * control stays hidden unless the page sets text later in the request. The type code lives in view
 * state, so it carries across postbacks.
 */
namespace OpenPhotoAlbum.Controls
{
    /// <summary>
    /// 文字列メッセージ表示用のラベルコスタムコントロールクラス。
    /// </summary>
    public class Message : System.Web.UI.WebControls.Label
    {
        #region Const

        /// <summary>
        /// スタイルシート：失敗アラート用のクラス名。
        /// </summary>
        private const string FAIL_CSS_CLASS = "failMessage";

        /// <summary>
        /// スタイルシート：成功アラート用のクラス名。
        /// </summary>
        private const string SUCCESS_CSS_CLASS = "successMessage";

        /// <summary>
        /// ビューステイトのキー名：メッセージ種類。
        /// </summary>
        private const string VSK_MESSAGE_TYPE = "mt";

        #endregion Const

        #region Values

        /// <summary>
        /// メッセージテキストを取得および設定します。空文字・nullが指定された際は本コントロールを不可視化します。
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }

            // Visibility always follows the text: setting null or an empty string hides the
            // control, and anything else shows it.
            set
            {
                base.Text = value;

                if (!string.IsNullOrEmpty(base.Text))
                {
                    this.Visible = true;
                }
                else
                {
                    this.Visible = false;
                }
            }
        }

        /// <summary>
        /// メッセージの種類を取得および設定します。
        /// </summary>
        public string MessageType
        {
            get
            {
                // This gives null when no type has been set yet.
                return this.ViewState[VSK_MESSAGE_TYPE] as string;
            }

            set
            {
                this.ViewState[VSK_MESSAGE_TYPE] = value;
            }
        }

        #endregion Values

        #region Events

        /// <summary>
        /// OnInit のオーバーライド。初期化処理を行います。
        /// </summary>
        /// <param name="e">イベント引数。</param>
        protected override void OnInit(System.EventArgs e)
        {
            // After base init, the text is cleared through the override above, which also hides
            // the control.
            base.OnInit(e);

            // ラベルのテキストを空に初期化。
            this.Text = string.Empty;
        }

        /// <summary>
        /// OnPreRender のオーバーライド。
        /// </summary>
        /// <param name="e">イベント引数。</param>
        protected override void OnPreRender(System.EventArgs e)
        {
            // Because the choice is made at prerender, a type set at any earlier point in the page
            // lifecycle still applies. Any type other than the two known codes leaves CssClass
            // unchanged.
            base.OnPreRender(e);

            // メッセージの種類に応じたスタイルシートを適用
            if (this.MessageType == MessageTypes.FailMessage)
            {
                this.CssClass = FAIL_CSS_CLASS;
            }
            else if (this.MessageType == MessageTypes.SuccessMessage)
            {
                this.CssClass = SUCCESS_CSS_CLASS;
            }
        }

        #endregion Events
    }
}
