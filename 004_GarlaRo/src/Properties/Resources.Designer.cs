namespace GarlaRo.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、型指定されたリソース クラスです。
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GarlaRo.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   「アプリ起動」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string AppLaunch {
            get {
                return ResourceManager.GetString("AppLaunch", resourceCulture);
            }
        }

        /// <summary>
        ///   「{0} を引数 {1} で起動します」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string AppLaunchExplain {
            get {
                return ResourceManager.GetString("AppLaunchExplain", resourceCulture);
            }
        }

        /// <summary>
        ///   「発信」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Call {
            get {
                return ResourceManager.GetString("Call", resourceCulture);
            }
        }

        /// <summary>
        ///   「{0} に発信します」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CallExplain {
            get {
                return ResourceManager.GetString("CallExplain", resourceCulture);
            }
        }

        /// <summary>
        ///   「電話番号」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CallNumberLabel {
            get {
                return ResourceManager.GetString("CallNumberLabel", resourceCulture);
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
        ///   「ファイル削除」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }

        /// <summary>
        ///   「{0} を削除します」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string DeleteExplain {
            get {
                return ResourceManager.GetString("DeleteExplain", resourceCulture);
            }
        }

        /// <summary>
        ///   「スクリプト削除」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string DeleteScript {
            get {
                return ResourceManager.GetString("DeleteScript", resourceCulture);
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
        ///   「GPS測位」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string GPS {
            get {
                return ResourceManager.GetString("GPS", resourceCulture);
            }
        }

        /// <summary>
        ///   「{0}秒以内に現在位置を測位します」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string GPSExplain {
            get {
                return ResourceManager.GetString("GPSExplain", resourceCulture);
            }
        }

        /// <summary>
        ///   「スクリプト「{0}」を削除しますか？」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsDeleteScript {
            get {
                return ResourceManager.GetString("IsDeleteScript", resourceCulture);
            }
        }

        /// <summary>
        ///   「ロック」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Lock {
            get {
                return ResourceManager.GetString("Lock", resourceCulture);
            }
        }

        /// <summary>
        ///   「端末をロックします」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string LockExplain {
            get {
                return ResourceManager.GetString("LockExplain", resourceCulture);
            }
        }

        /// <summary>
        ///   「コマンドは10個までです」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Max10Command {
            get {
                return ResourceManager.GetString("Max10Command", resourceCulture);
            }
        }

        /// <summary>
        ///   「OK」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }

        /// <summary>
        ///   「引数」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string OptionLabel {
            get {
                return ResourceManager.GetString("OptionLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   「パス」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PathLabel {
            get {
                return ResourceManager.GetString("PathLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   「電源OFF」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PowerDown {
            get {
                return ResourceManager.GetString("PowerDown", resourceCulture);
            }
        }

        /// <summary>
        ///   「電源を切ります」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PowerDownExplain {
            get {
                return ResourceManager.GetString("PowerDownExplain", resourceCulture);
            }
        }

        /// <summary>
        ///   「リセット」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }

        /// <summary>
        ///   「端末をリセットします」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ResetExplain {
            get {
                return ResourceManager.GetString("ResetExplain", resourceCulture);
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
        ///   「スクリプト「{0}」を保存しました」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string SaveSuccess {
            get {
                return ResourceManager.GetString("SaveSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///   「スクリプト名が正しくありません」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ScriptNameError {
            get {
                return ResourceManager.GetString("ScriptNameError", resourceCulture);
            }
        }

        /// <summary>
        ///   「スクリプトを読み込めません」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ScriptReadError {
            get {
                return ResourceManager.GetString("ScriptReadError", resourceCulture);
            }
        }

        /// <summary>
        ///   「スクリプトに書き込めません(読み取り専用)」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string ScripyReadonlyError {
            get {
                return ResourceManager.GetString("ScripyReadonlyError", resourceCulture);
            }
        }

        /// <summary>
        ///   「結果送信」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string SendResult {
            get {
                return ResourceManager.GetString("SendResult", resourceCulture);
            }
        }

        /// <summary>
        ///   「結果を送信します」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string SendResultExplain {
            get {
                return ResourceManager.GetString("SendResultExplain", resourceCulture);
            }
        }

        /// <summary>
        ///   「サウンド再生」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Sound {
            get {
                return ResourceManager.GetString("Sound", resourceCulture);
            }
        }

        /// <summary>
        ///   「{0} を再生します」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string SoundExplain {
            get {
                return ResourceManager.GetString("SoundExplain", resourceCulture);
            }
        }

        /// <summary>
        ///   「時間(秒)」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string TimeLabel {
            get {
                return ResourceManager.GetString("TimeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   「ロック解除」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Unlock {
            get {
                return ResourceManager.GetString("Unlock", resourceCulture);
            }
        }

        /// <summary>
        ///   「ロックを解除します」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string UnlockExplain {
            get {
                return ResourceManager.GetString("UnlockExplain", resourceCulture);
            }
        }

        /// <summary>
        ///   「バイブレータ」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string Vibrator {
            get {
                return ResourceManager.GetString("Vibrator", resourceCulture);
            }
        }

        /// <summary>
        ///   「{0}秒間振動します」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string VibratorExplain {
            get {
                return ResourceManager.GetString("VibratorExplain", resourceCulture);
            }
        }

        /// <summary>
        ///   「変更が保存されていません。よろしいですか？」 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string WithoutSave {
            get {
                return ResourceManager.GetString("WithoutSave", resourceCulture);
            }
        }
    }
}
