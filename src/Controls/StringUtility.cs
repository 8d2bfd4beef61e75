using System.Globalization;
using System.Web;

namespace OpenPhotoAlbum.Controls
{
    /// <summary>
    /// 文字列編集ユーティリティ。
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// 与えられた書式フォーマットと引数リストに従って文字列を書式設定します。
        /// 書式設定はカレントカルチャ基準にて計算されます。
        /// </summary>
        /// <param name="format">文字列書式。</param>
        /// <param name="args">書式変換対象のオブジェクトリスト。</param>
        /// <returns>書式変換後の文字列。</returns>
        public static string Format(this string format, params object[] args)
        {
            // Current culture affects numbers and dates. For example, 1.5 may be rendered as
            // "1,5".
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// 与えられた書式フォーマットと引数リストに従って文字列を書式設定します。
        /// 書式設定はカレントカルチャ基準にて計算されます。
        /// 設定された文字列は HTML エンコードされます。
        /// </summary>
        /// <param name="format">文字列書式。</param>
        /// <param name="args">書式変換対象のオブジェクトリスト。</param>
        /// <returns>書式変換後の文字列。</returns>
        public static string FormatAndHtmlEncode(string format, params object[] args)
        {
            // Encoding is applied after formatting, so both the format text and the arguments get
            // escaped.
            return HttpUtility.HtmlEncode(Format(format, args));
        }

        /// <summary>
        /// 与えられた書式フォーマットと引数リストに従って文字列を書式設定します。
        /// 書式設定は InvariantCulture 基準にて計算されます。
        /// </summary>
        /// <param name="format">文字列書式。</param>
        /// <param name="args">書式変換対象のオブジェクトリスト。</param>
        /// <returns>書式変換後の文字列。</returns>
        public static string FormatWithInvariantCulture(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// 表示・・・として登録されている文字列にコロンを付与します。
        /// 日本語では全角（：）、それ以外では半角（:）で付属します。
        /// </summary>
        /// <param name="originalString">元の文字列。</param>
        /// <returns>元の文字列にコロンを付与したもの。</returns>
        public static string AddColon(this string originalString)
        {
            // The colon comes from resources, which lets each language supply its own character.
            return Format("{0}{1}", originalString, Resources.Strings.Colon);
        }

        /// <summary>
        /// 与えられた書式フォーマットと引数リストに従って文字列を書式設定します。
        /// 書式設定はカレントカルチャ基準にて計算されます。
        /// その上で括弧で囲われた文字列となるよう変換されます。
        /// </summary>
        /// <param name="originalString">括弧で囲むべき文字列。</param>
        /// <returns>括弧で囲われた文字列。</returns>
        public static string AddBrackets(this string originalString)
        {
            // The bracket shape is a resource format string that wraps the value as its {0}
            // argument.
            return Format(Resources.Strings.Brackets, originalString);
        }

        /// <summary>
        /// 与えられた文字列を JavaScript のメッセージボックスで安全に確認できるよう整形した文字列を返します。
        /// </summary>
        /// <param name="message">元の文字列。</param>
        /// <returns>整形された文字列。</returns>
        public static string GetConfirmJs(string message)
        {
            // JavaScript string escaping: a quote becomes \u0027, which the attribute's HTML
            // decoding leaves alone, so it cannot end the string.
            return Format("javascript:return confirm('{0}');", HttpUtility.JavaScriptStringEncode(message));
        }

        /// <summary>
        /// 与えられた文字列の先頭にアプリケーション名を付与して返します。
        /// </summary>
        /// <param name="content">元の文字列。</param>
        /// <returns>整形された文字列。</returns>
        public static string AddAppPrefix(this string content)
        {
            return Format("{0} - {1}", AlbumPage.ApplicationName, content);
        }

        /// <summary>
        /// 与えられた 2 つの文字列が同じか調べます。大文字・小文字は区別されません。
        /// </summary>
        /// <param name="str1">比較する文字列。</param>
        /// <param name="str2">比較する文字列。</param>
        /// <returns>2 つの文字列が InvariantCultureIgnoreCase について同じであるなら true。</returns>
        public static bool CompareIgnoreCase(string str1, string str2)
        {
            // This throws when str1 is null. A null str2 simply returns false.
            return str1.Equals(str2, System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
