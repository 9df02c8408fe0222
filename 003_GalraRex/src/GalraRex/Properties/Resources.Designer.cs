namespace GalraRex.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GalraRex.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   「現在使用中のNFCカードで既にアカウント登録されています。登録済みのカード、もしくはパスワード認証でログインして下さい。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string AlreadyRegisteredCard {
            get {
                return ResourceManager.GetString("AlreadyRegisteredCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「入力されたパスワードは既にアカウント登録されています。新規にアカウントを作成する場合は、新しいパスワードを入力して下さい。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string AlreadyRegisteredPasswd {
            get {
                return ResourceManager.GetString("AlreadyRegisteredPasswd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「入力されたユーザー名は既に登録済みです。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string AlreadyRegisteredUserName {
            get {
                return ResourceManager.GetString("AlreadyRegisteredUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「取消」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「カードの読み取りエラーです。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CardReadError {
            get {
                return ResourceManager.GetString("CardReadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ご利用になるカードをタッチして下さい」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CardTestInfo {
            get {
                return ResourceManager.GetString("CardTestInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ユーザー名、もしくは新しいパスワードの設定に制御文字列やASCII文字以外の文字が含まれています。半角英数字や記号で再入力して下さい。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CharactorError {
            get {
                return ResourceManager.GetString("CharactorError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「閉じる」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アカウント削除」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string DeleteAccount {
            get {
                return ResourceManager.GetString("DeleteAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ユーザーアカウント「{0}」を削除しますか？」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string DeleteUser {
            get {
                return ResourceManager.GetString("DeleteUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラー」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「新しいパスワードが入力されていません。32桁の文字列で再入力して下さい。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string LengthError32 {
            get {
                return ResourceManager.GetString("LengthError32", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ユーザー名」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ListViewColumn {
            get {
                return ResourceManager.GetString("ListViewColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「未登録」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string NonRegistered {
            get {
                return ResourceManager.GetString("NonRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「管理者は最低１アカウント必要です。他のアカウントを管理者にしてから外して下さい。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Over1Administrator {
            get {
                return ResourceManager.GetString("Over1Administrator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「新しいパスワードが入力されていません。1桁以上の文字列で再入力して下さい。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PasswdError {
            get {
                return ResourceManager.GetString("PasswdError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ご利用になるパスワードを入力して下さい」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PasswdTestInfo {
            get {
                return ResourceManager.GetString("PasswdTestInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「保存」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「認証が通りました。ユーザー名：「{0}」」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string TestResult {
            get {
                return ResourceManager.GetString("TestResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「未登録の新規ご利用カードでの認証です。カードを登録して下さい。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string UnknownCard {
            get {
                return ResourceManager.GetString("UnknownCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「入力されたユーザー名は制御文字やスペースを使用することはできません。半角英数字や記号で再入力して下さい。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string UserNameError {
            get {
                return ResourceManager.GetString("UserNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「警告」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「設定は変更有効されていません。よろしいですか？」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string WithoutSave {
            get {
                return ResourceManager.GetString("WithoutSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「新しいパスワードを入力して下さい」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string InputNewPasswd {
            get {
                return ResourceManager.GetString("InputNewPasswd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ユーザー名：「{0}」」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string TargetUserName {
            get {
                return ResourceManager.GetString("TargetUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「確認用のパスワードが一致しません。再入力して下さい。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string MissmatchPasswd {
            get {
                return ResourceManager.GetString("MissmatchPasswd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「パスワードを更新しました。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RenewSuccess {
            get {
                return ResourceManager.GetString("RenewSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ユーザー名とパスワードを入力して下さい。カードを登録する場合はカードをタッチして下さい。」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string AddAccountInfo {
            get {
                return ResourceManager.GetString("AddAccountInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「カードを読み取りました」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CardRead {
            get {
                return ResourceManager.GetString("CardRead", resourceCulture);
            }
        }
    }
}
