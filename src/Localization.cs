/*
 * Supplies user-visible text for the settings window, tray menu and language pickers from static
 * tables compiled into the program, keyed by language code. It offers three lookups: a language's
 * name in that language, a language's name written in the current UI language, and a UI string
 * found by dotted key. Both UI-dependent lookups read AppSettings.Current.UiLanguage on every
 * call, so a change to that setting shows up on the next lookup with no reload step. Each of these
 * falls back in a fixed order, current UI language then English then a raw value, so a missing
 * entry becomes English text or the bare input rather than an exception.
 */
using System.Collections.Generic;

namespace SideTranslate;

/// <summary>
/// Being static, the class has its tables built once by the type initializer and shared by every
/// caller. Nothing in this class adds or removes entries after initialization, and Dictionary
/// supports concurrent readers when no writer exists. Every lookup uses the default string
/// comparer, which is ordinal and case-sensitive, so codes must match exactly: "zh-TW" finds a
/// table, but "zh-tw" or "ZH-TW" misses and drops to the fallbacks. The tables are filled with
/// indexer-style initializers, so a repeated key silently keeps the later value instead of
/// throwing, which makes duplicates easy to miss when editing.
/// </summary>
static class Localization
{
    // Stable display order; only codes with a complete Settings.* set.
    public static readonly string[] UiLanguageCodes =
        { "zh-TW", "zh-CN", "en", "ja", "ko", "fr", "de", "es", "it", "ru", "pt", "th", "vi", "id", "ar" };

    // Each language's name in that language.
    static readonly Dictionary<string, string> Endonyms = new()
    {
        ["zh-TW"] = "中文 (繁體)",  ["zh-CN"] = "中文 (简体)",  ["en"] = "English",
        ["ja"]    = "日本語",       ["ko"]    = "한국어",       ["fr"] = "Français",
        ["de"]    = "Deutsch",      ["es"]    = "Español",      ["it"] = "Italiano",
        ["ru"]    = "Русский",      ["pt"]    = "Português",    ["th"] = "ไทย",
        ["vi"]    = "Tiếng Việt",   ["id"]    = "Bahasa Indonesia", ["ar"] = "العربية",
    };

    // Endonym if present, else return code.
    public static string GetLanguageName(string code)
        => Endonyms.TryGetValue(code, out var n) ? n : code;

    // Language names in each UI language.
    static readonly Dictionary<string, Dictionary<string, string>> LanguageNamesByUi = new()
    {
        ["zh-TW"] = new() {
            ["zh-TW"]="中文 (繁體)", ["zh-CN"]="中文 (簡體)", ["en"]="英文", ["ja"]="日文", ["ko"]="韓文",
            ["fr"]="法文", ["de"]="德文", ["es"]="西班牙文", ["it"]="義大利文", ["ru"]="俄文",
            ["pt"]="葡萄牙文", ["th"]="泰文", ["vi"]="越南文", ["id"]="印尼文", ["ar"]="阿拉伯文" },
        ["zh-CN"] = new() {
            ["zh-TW"]="中文 (繁体)", ["zh-CN"]="中文 (简体)", ["en"]="英文", ["ja"]="日文", ["ko"]="韩文",
            ["fr"]="法文", ["de"]="德文", ["es"]="西班牙文", ["it"]="意大利文", ["ru"]="俄文",
            ["pt"]="葡萄牙文", ["th"]="泰文", ["vi"]="越南文", ["id"]="印尼文", ["ar"]="阿拉伯文" },
        ["en"] = new() {
            ["zh-TW"]="Chinese (Traditional)", ["zh-CN"]="Chinese (Simplified)", ["en"]="English",
            ["ja"]="Japanese", ["ko"]="Korean", ["fr"]="French", ["de"]="German", ["es"]="Spanish",
            ["it"]="Italian", ["ru"]="Russian", ["pt"]="Portuguese", ["th"]="Thai", ["vi"]="Vietnamese",
            ["id"]="Indonesian", ["ar"]="Arabic" },
        ["ja"] = new() {
            ["zh-TW"]="中国語 (繁体字)", ["zh-CN"]="中国語 (簡体字)", ["en"]="英語", ["ja"]="日本語",
            ["ko"]="韓国語", ["fr"]="フランス語", ["de"]="ドイツ語", ["es"]="スペイン語", ["it"]="イタリア語",
            ["ru"]="ロシア語", ["pt"]="ポルトガル語", ["th"]="タイ語", ["vi"]="ベトナム語", ["id"]="インドネシア語",
            ["ar"]="アラビア語" },
        ["ko"] = new() {
            ["zh-TW"]="중국어 (번체)", ["zh-CN"]="중국어 (간체)", ["en"]="영어", ["ja"]="일본어", ["ko"]="한국어",
            ["fr"]="프랑스어", ["de"]="독일어", ["es"]="스페인어", ["it"]="이탈리아어", ["ru"]="러시아어",
            ["pt"]="포르투갈어", ["th"]="태국어", ["vi"]="베트남어", ["id"]="인도네시아어", ["ar"]="아랍어" },
        ["fr"] = new() {
            ["zh-TW"]="Chinois (traditionnel)", ["zh-CN"]="Chinois (simplifié)", ["en"]="Anglais", ["ja"]="Japonais",
            ["ko"]="Coréen", ["fr"]="Français", ["de"]="Allemand", ["es"]="Espagnol", ["it"]="Italien",
            ["ru"]="Russe", ["pt"]="Portugais", ["th"]="Thaï", ["vi"]="Vietnamien", ["id"]="Indonésien",
            ["ar"]="Arabe" },
        ["de"] = new() {
            ["zh-TW"]="Chinesisch (Traditionell)", ["zh-CN"]="Chinesisch (Vereinfacht)", ["en"]="Englisch",
            ["ja"]="Japanisch", ["ko"]="Koreanisch", ["fr"]="Französisch", ["de"]="Deutsch", ["es"]="Spanisch",
            ["it"]="Italienisch", ["ru"]="Russisch", ["pt"]="Portugiesisch", ["th"]="Thai", ["vi"]="Vietnamesisch",
            ["id"]="Indonesisch", ["ar"]="Arabisch" },
        ["es"] = new() {
            ["zh-TW"]="Chino (tradicional)", ["zh-CN"]="Chino (simplificado)", ["en"]="Inglés", ["ja"]="Japonés",
            ["ko"]="Coreano", ["fr"]="Francés", ["de"]="Alemán", ["es"]="Español", ["it"]="Italiano", ["ru"]="Ruso",
            ["pt"]="Portugués", ["th"]="Tailandés", ["vi"]="Vietnamita", ["id"]="Indonesio", ["ar"]="Árabe" },
        ["it"] = new() {
            ["zh-TW"]="Cinese (tradizionale)", ["zh-CN"]="Cinese (semplificato)", ["en"]="Inglese", ["ja"]="Giapponese",
            ["ko"]="Coreano", ["fr"]="Francese", ["de"]="Tedesco", ["es"]="Spagnolo", ["it"]="Italiano", ["ru"]="Russo",
            ["pt"]="Portoghese", ["th"]="Thailandese", ["vi"]="Vietnamita", ["id"]="Indonesiano", ["ar"]="Arabo" },
        ["ru"] = new() {
            ["zh-TW"]="Китайский (традиционный)", ["zh-CN"]="Китайский (упрощённый)", ["en"]="Английский",
            ["ja"]="Японский", ["ko"]="Корейский", ["fr"]="Французский", ["de"]="Немецкий", ["es"]="Испанский",
            ["it"]="Итальянский", ["ru"]="Русский", ["pt"]="Португальский", ["th"]="Тайский", ["vi"]="Вьетнамский",
            ["id"]="Индонезийский", ["ar"]="Арабский" },
        ["pt"] = new() {
            ["zh-TW"]="Chinês (tradicional)", ["zh-CN"]="Chinês (simplificado)", ["en"]="Inglês", ["ja"]="Japonês",
            ["ko"]="Coreano", ["fr"]="Francês", ["de"]="Alemão", ["es"]="Espanhol", ["it"]="Italiano", ["ru"]="Russo",
            ["pt"]="Português", ["th"]="Tailandês", ["vi"]="Vietnamita", ["id"]="Indonésio", ["ar"]="Árabe" },
        ["th"] = new() {
            ["zh-TW"]="จีน (ตัวเต็ม)", ["zh-CN"]="จีน (ตัวย่อ)", ["en"]="อังกฤษ", ["ja"]="ญี่ปุ่น", ["ko"]="เกาหลี",
            ["fr"]="ฝรั่งเศส", ["de"]="เยอรมัน", ["es"]="สเปน", ["it"]="อิตาลี", ["ru"]="รัสเซีย", ["pt"]="โปรตุเกส",
            ["th"]="ไทย", ["vi"]="เวียดนาม", ["id"]="อินโดนีเซีย", ["ar"]="อาหรับ" },
        ["vi"] = new() {
            ["zh-TW"]="Tiếng Trung (Phồn thể)", ["zh-CN"]="Tiếng Trung (Giản thể)", ["en"]="Tiếng Anh",
            ["ja"]="Tiếng Nhật", ["ko"]="Tiếng Hàn", ["fr"]="Tiếng Pháp", ["de"]="Tiếng Đức", ["es"]="Tiếng Tây Ban Nha",
            ["it"]="Tiếng Ý", ["ru"]="Tiếng Nga", ["pt"]="Tiếng Bồ Đào Nha", ["th"]="Tiếng Thái",
            ["vi"]="Tiếng Việt", ["id"]="Tiếng Indonesia", ["ar"]="Tiếng Ả Rập" },
        ["id"] = new() {
            ["zh-TW"]="Tionghoa (Tradisional)", ["zh-CN"]="Tionghoa (Sederhana)", ["en"]="Inggris", ["ja"]="Jepang",
            ["ko"]="Korea", ["fr"]="Prancis", ["de"]="Jerman", ["es"]="Spanyol", ["it"]="Italia", ["ru"]="Rusia",
            ["pt"]="Portugis", ["th"]="Thai", ["vi"]="Vietnam", ["id"]="Indonesia", ["ar"]="Bahasa Arab" },
        ["ar"] = new() {
            ["zh-TW"]="الصينية (التقليدية)", ["zh-CN"]="الصينية (المبسطة)", ["en"]="الإنجليزية", ["ja"]="اليابانية",
            ["ko"]="الكورية", ["fr"]="الفرنسية", ["de"]="الألمانية", ["es"]="الإسبانية", ["it"]="الإيطالية",
            ["ru"]="الروسية", ["pt"]="البرتغالية", ["th"]="التايلاندية", ["vi"]="الفيتنامية", ["id"]="الإندونيسية",
            ["ar"]="العربية" },
    };

    /// <summary>
    /// Returns the name of a language code as written in the current UI language. With UiLanguage
    /// "ja" and code "de" the result is "ドイツ語"; with UiLanguage "fr" and code "zh-CN" it is
    /// "Chinois (simplifié)". Unlike GetLanguageName, whose answer never depends on settings, this
    /// result changes with the UI setting, so a string fetched earlier keeps the old language until
    /// it is fetched again. Both the UI code and code must be non-null, because
    /// Dictionary.TryGetValue throws ArgumentNullException for a null key, and the fallback steps
    /// below never get a chance to run in that case.
    /// </summary>
    public static string GetLanguageNameInUi(string code)
    {
        // The setting is read fresh on each call rather than cached, so switching the UI language
        // through AppSettings.Current affects the very next lookup. The value serves only as a
        // dictionary key: a UI code with no table here, such as one outside UiLanguageCodes, is
        // not an error and simply misses the first lookup, sending control to the English step
        // below. Exact, case-sensitive matching applies, so the stored setting must use the same
        // spelling as the table keys, for example "zh-CN" and not "zh-cn".
        var ui = AppSettings.Current.UiLanguage;
        // An early return needs both lookups to succeed: the UI language must have a table and
        // that table must contain code. The && short-circuits, so the inner lookup runs only when
        // a table was found. Each of the fifteen UI tables lists the same fifteen codes that
        // Endonyms and UiLanguageCodes hold, so for any pair drawn from UiLanguageCodes this line
        // returns and the fallbacks are not reached. Example: UiLanguage "ko" with code "vi"
        // returns "베트남어" here. A new language code must be added to every inner table to keep that
        // property.
        if (LanguageNamesByUi.TryGetValue(ui, out var ln) && ln.TryGetValue(code, out var name)) return name;
        // UI language has no localized name table (e.g. an incomplete lang) -> fall back to English, not the endonym.
        if (LanguageNamesByUi["en"].TryGetValue(code, out var en)) return en;
        // Reached only when code is absent from the English table. Endonyms holds exactly the same
        // fifteen codes as the English table, so at this point the endonym lookup misses as well
        // and GetLanguageName hands back code unchanged: code "nl" yields "nl" whatever the UI
        // language. The call still goes through GetLanguageName rather than returning code
        // directly, so if an endonym were added there without a matching English name, that
        // endonym would be what this method shows. The result is never null for a non-null code,
        // since every stored value is a non-null literal.
        return GetLanguageName(code); // last resort for an unknown code
    }

    // UI lookup with English fallback and key-name fallback.
    public static string Get(string key)
    {
        // Resolves a dotted key such as "Button.Save" against the current UI language, which is
        // read anew on each call just as in GetLanguageNameInUi, so text fetched after a language
        // switch comes out in the new language. Keys match ordinally and case-sensitively, so
        // "button.save" finds nothing in any table and is returned as is by the last step. The key
        // must be non-null: TryGetValue throws ArgumentNullException for a null key, and that
        // happens before any fallback can apply, so the raw-key fallback does not cover it.
        var ui = AppSettings.Current.UiLanguage;
        // With UiLanguage "de", key "Button.Save" returns "Speichern" here, and with "th" the key
        // "Settings.Theme" returns "ธีม". A UI code with no table, or a table that lacks the key,
        // falls through to the English step instead of failing. The table and the key are both
        // required for this early return, and the && ensures the key lookup runs only against a
        // table that exists. This is the only step that produces localized text; the later steps
        // give English text or the raw key.
        if (Strings.TryGetValue(ui, out var dict) && dict.TryGetValue(key, out var s)) return s;
        // English acts as the reference table: it alone holds "TrayMenu.RestartAsStandard", so
        // with UiLanguage "de" that key is answered here with "Restart as standard user". Looking
        // up "en" with TryGetValue rather than an indexer means that if the English table were
        // absent the method would still reach the raw-key return instead of throwing
        // KeyNotFoundException, unlike the direct ["en"] index in GetLanguageNameInUi. When the
        // current UI language is itself "en", this step repeats the first lookup against the same
        // table and misses in exactly the same way.
        if (Strings.TryGetValue("en", out var df) && df.TryGetValue(key, out var d)) return d;
        // Returning the key keeps the interface showing something readable and points straight at
        // the absent entry: Get("Foo.Bar") yields "Foo.Bar" when neither the current UI table nor
        // the English table contains it. The result is never null for a non-null key, because
        // every stored value is a non-null literal and the key itself is the last fallback, so
        // callers can assign it to a label or title without checking. A misspelled key therefore
        // appears on screen rather than raising an error, which is how such mistakes surface.
        return key; // last-resort: raw key name
    }

    /// <summary>
    /// UI strings per language, keyed by "Section.Name" such as "Settings.Theme", "Confirm.Reset"
    /// or "TrayMenu.Exit". Get consults the current language's table first and then English, so a
    /// key added only to English already resolves under every UI language, showing English text
    /// until translations are added. Values include characters such as "…", "✓" and right-to-left
    /// Arabic, stored as ordinary string literals. The field is declared after the methods that
    /// read it, which is fine because static field initializers run before any static field of the
    /// class is first read.
    /// </summary>
    static readonly Dictionary<string, Dictionary<string, string>> Strings = new()
    {
        ["zh-TW"] = new() {
            ["Settings.Title"] = "Side Translate — 設定",
            ["Settings.General"] = "一般設定", ["Settings.UiLanguage"] = "介面語言", ["Settings.TargetLanguage"] = "目標語言",
            ["Settings.SecondLanguage"] = "第二語言", ["Settings.TextSize"] = "翻譯文字大小",
            ["Settings.ShowCandidates"] = "翻譯單字時顯示候選翻譯 / 詞性",
            ["Settings.AutoSwitch"] = "若選取文字與目標語言相同，自動翻譯為第二語言",
            ["Settings.Permissions"] = "權限",
            ["Settings.CurrentlyStandard"] = "目前：標準使用者", ["Settings.CurrentlyAdmin"] = "目前：系統管理員",
            ["Settings.AlwaysRunAsAdmin"] = "永遠以系統管理員身分執行",
            ["Settings.RestartAsAdmin"] = "立刻以系統管理員身分重啟",
            ["Settings.AdminHint"] = "翻譯系統對話框與管理員程式中的文字時需要。",
            ["Settings.RunAtStartup"] = "開機時自動啟動 Side Translate",
            ["Settings.Vocabulary"] = "單字收藏", ["Settings.SaveTranslations"] = "儲存我翻譯過的單字",
            ["Settings.BrowseFolder"] = "瀏覽…", ["Settings.ChooseFolder"] = "選擇要儲存單字的資料夾",
            ["Settings.Theme"] = "佈景主題", ["Settings.ThemeLight"] = "淺色", ["Settings.ThemeDark"] = "深色",
            ["Settings.Saved"] = "已儲存 ✓",
            ["Button.Reset"] = "重設", ["Button.Save"] = "儲存", ["Button.Cancel"] = "取消", ["Button.Exit"] = "結束程式",
            ["Confirm.Exit"] = "確定要完全結束 Side Translate？",
            ["Confirm.Reset"] = "確定要將所有設定還原為預設值嗎？",
            ["Title.Exit"] = "結束程式", ["Title.Reset"] = "重設設定",
            ["TrayMenu.Settings"] = "設定 (Settings)", ["TrayMenu.Exit"] = "離開"
        },
        ["zh-CN"] = new() {
            ["Settings.Title"] = "Side Translate — 设置",
            ["Settings.General"] = "常规设置", ["Settings.UiLanguage"] = "界面语言", ["Settings.TargetLanguage"] = "目标语言",
            ["Settings.SecondLanguage"] = "第二语言", ["Settings.TextSize"] = "翻译文字大小",
            ["Settings.ShowCandidates"] = "翻译单词时显示候选翻译 / 词性",
            ["Settings.AutoSwitch"] = "如果选中文字与目标语言相同，自动翻译为第二语言",
            ["Settings.Permissions"] = "权限",
            ["Settings.CurrentlyStandard"] = "当前：标准用户", ["Settings.CurrentlyAdmin"] = "当前：管理员",
            ["Settings.AlwaysRunAsAdmin"] = "始终以管理员身份运行",
            ["Settings.RestartAsAdmin"] = "立即以管理员身份重启",
            ["Settings.AdminHint"] = "翻译系统对话框与管理员程序中的文字时需要。",
            ["Settings.RunAtStartup"] = "开机时自动启动 Side Translate",
            ["Settings.Vocabulary"] = "单词收藏", ["Settings.SaveTranslations"] = "保存我翻译过的单词",
            ["Settings.BrowseFolder"] = "浏览…", ["Settings.ChooseFolder"] = "选择要保存单词的文件夹",
            ["Settings.Theme"] = "外观主题", ["Settings.ThemeLight"] = "浅色", ["Settings.ThemeDark"] = "深色",
            ["Settings.Saved"] = "已保存 ✓",
            ["Button.Reset"] = "重置", ["Button.Save"] = "保存", ["Button.Cancel"] = "取消", ["Button.Exit"] = "退出应用",
            ["Confirm.Exit"] = "确定要完全退出 Side Translate？",
            ["Confirm.Reset"] = "确定要将所有设置恢复为默认值吗？",
            ["Title.Exit"] = "退出", ["Title.Reset"] = "重置设置",
            ["TrayMenu.Settings"] = "设置 (Settings)", ["TrayMenu.Exit"] = "退出"
        },
        ["en"] = new() {
            ["Settings.Title"] = "Side Translate — Settings",
            ["Settings.General"] = "General", ["Settings.UiLanguage"] = "UI language", ["Settings.TargetLanguage"] = "Target language",
            ["Settings.SecondLanguage"] = "Second language", ["Settings.TextSize"] = "Translation text size",
            ["Settings.ShowCandidates"] = "Show candidate translations / parts of speech for single words",
            ["Settings.AutoSwitch"] = "If selection matches target, translate to second language instead",
            ["Settings.Permissions"] = "Permissions",
            ["Settings.CurrentlyStandard"] = "Currently: Standard user", ["Settings.CurrentlyAdmin"] = "Currently: Administrator",
            ["Settings.AlwaysRunAsAdmin"] = "Always run as administrator",
            ["Settings.RestartAsAdmin"] = "Restart as administrator now",
            ["Settings.AdminHint"] = "Needed to translate text in system dialogs and elevated apps.",
            ["Settings.RunAtStartup"] = "Launch Side Translate when Windows starts",
            ["Settings.Vocabulary"] = "Vocabulary", ["Settings.SaveTranslations"] = "Save words I translate",
            ["Settings.BrowseFolder"] = "Browse…", ["Settings.ChooseFolder"] = "Choose where to save your vocabulary",
            ["Settings.Theme"] = "Theme", ["Settings.ThemeLight"] = "Light", ["Settings.ThemeDark"] = "Dark",
            ["Settings.Saved"] = "Saved ✓",
            ["Button.Reset"] = "Reset", ["Button.Save"] = "Save", ["Button.Cancel"] = "Cancel", ["Button.Exit"] = "Exit App",
            ["Confirm.Exit"] = "Exit Side Translate completely?",
            ["Confirm.Reset"] = "Reset all settings to defaults?",
            ["Title.Exit"] = "Exit", ["Title.Reset"] = "Reset Settings",
            ["TrayMenu.RestartAsStandard"] = "Restart as standard user",
            ["TrayMenu.Settings"] = "Settings", ["TrayMenu.Exit"] = "Exit"
        },
        ["ja"] = new() {
            ["Settings.Title"] = "Side Translate — 設定",
            ["Settings.General"] = "一般設定", ["Settings.UiLanguage"] = "UI 言語", ["Settings.TargetLanguage"] = "ターゲット言語",
            ["Settings.SecondLanguage"] = "第二言語", ["Settings.TextSize"] = "翻訳テキストサイズ",
            ["Settings.ShowCandidates"] = "単語翻訳時に候補・品詞を表示",
            ["Settings.AutoSwitch"] = "選択がターゲットと一致する場合、第二言語に翻訳",
            ["Settings.Permissions"] = "権限",
            ["Settings.CurrentlyStandard"] = "現在：標準ユーザー", ["Settings.CurrentlyAdmin"] = "現在：管理者",
            ["Settings.AlwaysRunAsAdmin"] = "常に管理者として実行",
            ["Settings.RestartAsAdmin"] = "今すぐ管理者として再起動",
            ["Settings.AdminHint"] = "システムダイアログや管理者権限アプリの翻訳に必要。",
            ["Settings.RunAtStartup"] = "Windows 起動時に Side Translate を自動起動",
            ["Settings.Vocabulary"] = "単語コレクション", ["Settings.SaveTranslations"] = "翻訳した単語を保存する",
            ["Settings.BrowseFolder"] = "参照…", ["Settings.ChooseFolder"] = "単語を保存するフォルダーを選択",
            ["Settings.Theme"] = "テーマ", ["Settings.ThemeLight"] = "ライト", ["Settings.ThemeDark"] = "ダーク",
            ["Settings.Saved"] = "保存しました ✓",
            ["Button.Reset"] = "リセット", ["Button.Save"] = "保存", ["Button.Cancel"] = "キャンセル", ["Button.Exit"] = "アプリ終了",
            ["Confirm.Exit"] = "Side Translate を完全に終了しますか？",
            ["Confirm.Reset"] = "すべての設定をデフォルトに戻しますか？",
            ["Title.Exit"] = "終了", ["Title.Reset"] = "設定リセット",
            ["TrayMenu.Settings"] = "設定", ["TrayMenu.Exit"] = "終了"
        },
        ["ko"] = new() {
            ["Settings.Title"] = "Side Translate — 설정",
            ["Settings.General"] = "일반 설정", ["Settings.UiLanguage"] = "UI 언어", ["Settings.TargetLanguage"] = "대상 언어",
            ["Settings.SecondLanguage"] = "보조 언어", ["Settings.TextSize"] = "번역 텍스트 크기",
            ["Settings.ShowCandidates"] = "단어 번역 시 후보 번역 / 품사 표시",
            ["Settings.AutoSwitch"] = "선택이 대상 언어와 일치하면 보조 언어로 번역",
            ["Settings.Permissions"] = "권한",
            ["Settings.CurrentlyStandard"] = "현재: 표준 사용자", ["Settings.CurrentlyAdmin"] = "현재: 관리자",
            ["Settings.AlwaysRunAsAdmin"] = "항상 관리자 권한으로 실행",
            ["Settings.RestartAsAdmin"] = "지금 관리자로 다시 시작",
            ["Settings.AdminHint"] = "시스템 대화상자 및 관리자 권한 앱 번역에 필요.",
            ["Settings.RunAtStartup"] = "Windows 시작 시 Side Translate 자동 실행",
            ["Settings.Vocabulary"] = "단어장", ["Settings.SaveTranslations"] = "내가 번역한 단어 저장",
            ["Settings.BrowseFolder"] = "찾아보기…", ["Settings.ChooseFolder"] = "단어를 저장할 폴더 선택",
            ["Settings.Theme"] = "테마", ["Settings.ThemeLight"] = "라이트", ["Settings.ThemeDark"] = "다크",
            ["Settings.Saved"] = "저장됨 ✓",
            ["Button.Reset"] = "초기화", ["Button.Save"] = "저장", ["Button.Cancel"] = "취소", ["Button.Exit"] = "앱 종료",
            ["Confirm.Exit"] = "Side Translate를 완전히 종료하시겠습니까?",
            ["Confirm.Reset"] = "모든 설정을 기본값으로 재설정하시겠습니까?",
            ["Title.Exit"] = "종료", ["Title.Reset"] = "설정 재설정",
            ["TrayMenu.Settings"] = "설정", ["TrayMenu.Exit"] = "종료"
        },
        ["fr"] = new() {
            ["Settings.Title"] = "Side Translate — Paramètres",
            ["Settings.General"] = "Général", ["Settings.UiLanguage"] = "Langue de l'interface", ["Settings.TargetLanguage"] = "Langue cible",
            ["Settings.SecondLanguage"] = "Langue secondaire", ["Settings.TextSize"] = "Taille du texte de traduction",
            ["Settings.ShowCandidates"] = "Afficher les traductions candidates / parties du discours",
            ["Settings.AutoSwitch"] = "Si la sélection correspond à la cible, traduire vers la langue secondaire",
            ["Settings.Permissions"] = "Autorisations",
            ["Settings.CurrentlyStandard"] = "Actuellement : Utilisateur standard", ["Settings.CurrentlyAdmin"] = "Actuellement : Administrateur",
            ["Settings.AlwaysRunAsAdmin"] = "Toujours exécuter en administrateur",
            ["Settings.RestartAsAdmin"] = "Redémarrer en administrateur",
            ["Settings.AdminHint"] = "Requis pour traduire les boîtes de dialogue système.",
            ["Settings.RunAtStartup"] = "Lancer Side Translate au démarrage de Windows",
            ["Settings.Vocabulary"] = "Vocabulaire", ["Settings.SaveTranslations"] = "Enregistrer les mots que je traduis",
            ["Settings.BrowseFolder"] = "Parcourir…", ["Settings.ChooseFolder"] = "Choisir le dossier d'enregistrement du vocabulaire",
            ["Settings.Theme"] = "Thème", ["Settings.ThemeLight"] = "Clair", ["Settings.ThemeDark"] = "Sombre",
            ["Settings.Saved"] = "Enregistré ✓",
            ["Button.Reset"] = "Réinitialiser", ["Button.Save"] = "Enregistrer", ["Button.Cancel"] = "Annuler", ["Button.Exit"] = "Quitter",
            ["Confirm.Exit"] = "Quitter complètement Side Translate ?",
            ["Confirm.Reset"] = "Réinitialiser tous les paramètres ?",
            ["Title.Exit"] = "Quitter", ["Title.Reset"] = "Réinitialiser les paramètres",
            ["TrayMenu.Settings"] = "Paramètres", ["TrayMenu.Exit"] = "Quitter"
        },
        ["de"] = new() {
            ["Settings.Title"] = "Side Translate — Einstellungen",
            ["Settings.General"] = "Allgemein", ["Settings.UiLanguage"] = "Oberflächensprache", ["Settings.TargetLanguage"] = "Zielsprache",
            ["Settings.SecondLanguage"] = "Zweite Sprache", ["Settings.TextSize"] = "Textgröße der Übersetzung",
            ["Settings.ShowCandidates"] = "Übersetzungskandidaten / Wortarten anzeigen",
            ["Settings.AutoSwitch"] = "Wenn Auswahl der Zielsprache entspricht, in zweite Sprache übersetzen",
            ["Settings.Permissions"] = "Berechtigungen",
            ["Settings.CurrentlyStandard"] = "Aktuell: Standardbenutzer", ["Settings.CurrentlyAdmin"] = "Aktuell: Administrator",
            ["Settings.AlwaysRunAsAdmin"] = "Immer als Administrator ausführen",
            ["Settings.RestartAsAdmin"] = "Jetzt als Administrator neu starten",
            ["Settings.AdminHint"] = "Erforderlich für Systemdialoge und erhöhte Apps.",
            ["Settings.RunAtStartup"] = "Side Translate beim Windows-Start ausführen",
            ["Settings.Vocabulary"] = "Wortschatz", ["Settings.SaveTranslations"] = "Übersetzte Wörter speichern",
            ["Settings.BrowseFolder"] = "Durchsuchen…", ["Settings.ChooseFolder"] = "Ordner für den Wortschatz wählen",
            ["Settings.Theme"] = "Design", ["Settings.ThemeLight"] = "Hell", ["Settings.ThemeDark"] = "Dunkel",
            ["Settings.Saved"] = "Gespeichert ✓",
            ["Button.Reset"] = "Zurücksetzen", ["Button.Save"] = "Speichern", ["Button.Cancel"] = "Abbrechen", ["Button.Exit"] = "Beenden",
            ["Confirm.Exit"] = "Side Translate vollständig beenden?",
            ["Confirm.Reset"] = "Alle Einstellungen auf Standard zurücksetzen?",
            ["Title.Exit"] = "Beenden", ["Title.Reset"] = "Einstellungen zurücksetzen",
            ["TrayMenu.Settings"] = "Einstellungen", ["TrayMenu.Exit"] = "Beenden"
        },
        ["es"] = new() {
            ["Settings.Title"] = "Side Translate — Ajustes",
            ["Settings.General"] = "General", ["Settings.UiLanguage"] = "Idioma de la interfaz", ["Settings.TargetLanguage"] = "Idioma de destino",
            ["Settings.SecondLanguage"] = "Idioma secundario", ["Settings.TextSize"] = "Tamaño del texto de traducción",
            ["Settings.ShowCandidates"] = "Mostrar traducciones candidatas / categorías gramaticales",
            ["Settings.AutoSwitch"] = "Si la selección coincide con el destino, traducir al secundario",
            ["Settings.Permissions"] = "Permisos",
            ["Settings.CurrentlyStandard"] = "Actualmente: Usuario estándar", ["Settings.CurrentlyAdmin"] = "Actualmente: Administrador",
            ["Settings.AlwaysRunAsAdmin"] = "Ejecutar siempre como administrador",
            ["Settings.RestartAsAdmin"] = "Reiniciar como administrador ahora",
            ["Settings.AdminHint"] = "Necesario para traducir diálogos del sistema.",
            ["Settings.RunAtStartup"] = "Iniciar Side Translate al arrancar Windows",
            ["Settings.Vocabulary"] = "Vocabulario", ["Settings.SaveTranslations"] = "Guardar las palabras que traduzco",
            ["Settings.BrowseFolder"] = "Examinar…", ["Settings.ChooseFolder"] = "Elige dónde guardar tu vocabulario",
            ["Settings.Theme"] = "Tema", ["Settings.ThemeLight"] = "Claro", ["Settings.ThemeDark"] = "Oscuro",
            ["Settings.Saved"] = "Guardado ✓",
            ["Button.Reset"] = "Restablecer", ["Button.Save"] = "Guardar", ["Button.Cancel"] = "Cancelar", ["Button.Exit"] = "Salir",
            ["Confirm.Exit"] = "¿Salir completamente de Side Translate?",
            ["Confirm.Reset"] = "¿Restablecer todos los ajustes?",
            ["Title.Exit"] = "Salir", ["Title.Reset"] = "Restablecer ajustes",
            ["TrayMenu.Settings"] = "Ajustes", ["TrayMenu.Exit"] = "Salir"
        },
        ["it"] = new() {
            ["Settings.Title"] = "Side Translate — Impostazioni",
            ["Settings.General"] = "Generale", ["Settings.UiLanguage"] = "Lingua dell'interfaccia", ["Settings.TargetLanguage"] = "Lingua di destinazione",
            ["Settings.SecondLanguage"] = "Lingua secondaria", ["Settings.TextSize"] = "Dimensione testo traduzione",
            ["Settings.ShowCandidates"] = "Mostra traduzioni candidate / parti del discorso",
            ["Settings.AutoSwitch"] = "Se la selezione corrisponde alla destinazione, traduci in lingua secondaria",
            ["Settings.Permissions"] = "Autorizzazioni",
            ["Settings.CurrentlyStandard"] = "Attualmente: Utente standard", ["Settings.CurrentlyAdmin"] = "Attualmente: Amministratore",
            ["Settings.AlwaysRunAsAdmin"] = "Esegui sempre come amministratore",
            ["Settings.RestartAsAdmin"] = "Riavvia come amministratore ora",
            ["Settings.AdminHint"] = "Necessario per tradurre finestre di sistema.",
            ["Settings.RunAtStartup"] = "Avvia Side Translate all'avvio di Windows",
            ["Settings.Vocabulary"] = "Vocabolario", ["Settings.SaveTranslations"] = "Salva le parole che traduco",
            ["Settings.BrowseFolder"] = "Sfoglia…", ["Settings.ChooseFolder"] = "Scegli dove salvare il vocabolario",
            ["Settings.Theme"] = "Tema", ["Settings.ThemeLight"] = "Chiaro", ["Settings.ThemeDark"] = "Scuro",
            ["Settings.Saved"] = "Salvato ✓",
            ["Button.Reset"] = "Reimposta", ["Button.Save"] = "Salva", ["Button.Cancel"] = "Annulla", ["Button.Exit"] = "Esci",
            ["Confirm.Exit"] = "Uscire completamente da Side Translate?",
            ["Confirm.Reset"] = "Reimpostare tutte le impostazioni?",
            ["Title.Exit"] = "Esci", ["Title.Reset"] = "Reimposta impostazioni",
            ["TrayMenu.Settings"] = "Impostazioni", ["TrayMenu.Exit"] = "Esci"
        },
        ["ru"] = new() {
            ["Settings.Title"] = "Side Translate — Настройки",
            ["Settings.General"] = "Общие", ["Settings.UiLanguage"] = "Язык интерфейса", ["Settings.TargetLanguage"] = "Целевой язык",
            ["Settings.SecondLanguage"] = "Второй язык", ["Settings.TextSize"] = "Размер текста перевода",
            ["Settings.ShowCandidates"] = "Показывать варианты перевода / части речи",
            ["Settings.AutoSwitch"] = "Если выделение совпадает с целевым, переводить на второй язык",
            ["Settings.Permissions"] = "Права доступа",
            ["Settings.CurrentlyStandard"] = "Сейчас: Обычный пользователь", ["Settings.CurrentlyAdmin"] = "Сейчас: Администратор",
            ["Settings.AlwaysRunAsAdmin"] = "Всегда запускать от имени администратора",
            ["Settings.RestartAsAdmin"] = "Перезапустить от имени администратора",
            ["Settings.AdminHint"] = "Нужно для перевода системных диалогов.",
            ["Settings.RunAtStartup"] = "Запускать Side Translate при входе в Windows",
            ["Settings.Vocabulary"] = "Словарь", ["Settings.SaveTranslations"] = "Сохранять переведённые слова",
            ["Settings.BrowseFolder"] = "Обзор…", ["Settings.ChooseFolder"] = "Выберите папку для сохранения словаря",
            ["Settings.Theme"] = "Тема", ["Settings.ThemeLight"] = "Светлая", ["Settings.ThemeDark"] = "Тёмная",
            ["Settings.Saved"] = "Сохранено ✓",
            ["Button.Reset"] = "Сбросить", ["Button.Save"] = "Сохранить", ["Button.Cancel"] = "Отмена", ["Button.Exit"] = "Выйти",
            ["Confirm.Exit"] = "Полностью выйти из Side Translate?",
            ["Confirm.Reset"] = "Сбросить все настройки?",
            ["Title.Exit"] = "Выход", ["Title.Reset"] = "Сброс настроек",
            ["TrayMenu.Settings"] = "Настройки", ["TrayMenu.Exit"] = "Выход"
        },
        ["pt"] = new() {
            ["Settings.Title"] = "Side Translate — Configurações",
            ["Settings.General"] = "Geral", ["Settings.UiLanguage"] = "Idioma da interface", ["Settings.TargetLanguage"] = "Idioma de destino",
            ["Settings.SecondLanguage"] = "Idioma secundário", ["Settings.TextSize"] = "Tamanho do texto da tradução",
            ["Settings.ShowCandidates"] = "Mostrar traduções candidatas / classes gramaticais",
            ["Settings.AutoSwitch"] = "Se a seleção corresponder ao destino, traduzir para o secundário",
            ["Settings.Permissions"] = "Permissões",
            ["Settings.CurrentlyStandard"] = "Atualmente: Usuário padrão", ["Settings.CurrentlyAdmin"] = "Atualmente: Administrador",
            ["Settings.AlwaysRunAsAdmin"] = "Sempre executar como administrador",
            ["Settings.RestartAsAdmin"] = "Reiniciar como administrador agora",
            ["Settings.AdminHint"] = "Necessário para traduzir diálogos do sistema.",
            ["Settings.RunAtStartup"] = "Iniciar o Side Translate ao iniciar o Windows",
            ["Settings.Vocabulary"] = "Vocabulário", ["Settings.SaveTranslations"] = "Salvar as palavras que traduzo",
            ["Settings.BrowseFolder"] = "Procurar…", ["Settings.ChooseFolder"] = "Escolha onde salvar seu vocabulário",
            ["Settings.Theme"] = "Tema", ["Settings.ThemeLight"] = "Claro", ["Settings.ThemeDark"] = "Escuro",
            ["Settings.Saved"] = "Salvo ✓",
            ["Button.Reset"] = "Restaurar", ["Button.Save"] = "Salvar", ["Button.Cancel"] = "Cancelar", ["Button.Exit"] = "Sair",
            ["Confirm.Exit"] = "Sair completamente do Side Translate?",
            ["Confirm.Reset"] = "Restaurar todas as configurações?",
            ["Title.Exit"] = "Sair", ["Title.Reset"] = "Restaurar configurações",
            ["TrayMenu.Settings"] = "Configurações", ["TrayMenu.Exit"] = "Sair"
        },
        ["th"] = new() {
            ["Settings.Title"] = "Side Translate — การตั้งค่า",
            ["Settings.General"] = "ทั่วไป", ["Settings.UiLanguage"] = "ภาษาของอินเทอร์เฟซ", ["Settings.TargetLanguage"] = "ภาษาเป้าหมาย",
            ["Settings.SecondLanguage"] = "ภาษาที่สอง", ["Settings.TextSize"] = "ขนาดข้อความคำแปล",
            ["Settings.ShowCandidates"] = "แสดงคำแปล / ชนิดของคำสำหรับคำเดี่ยว",
            ["Settings.AutoSwitch"] = "หากการเลือกตรงกับภาษาเป้าหมาย ให้แปลเป็นภาษาที่สอง",
            ["Settings.Permissions"] = "สิทธิ์",
            ["Settings.CurrentlyStandard"] = "ตอนนี้: ผู้ใช้มาตรฐาน", ["Settings.CurrentlyAdmin"] = "ตอนนี้: ผู้ดูแลระบบ",
            ["Settings.AlwaysRunAsAdmin"] = "เรียกใช้ในฐานะผู้ดูแลระบบเสมอ",
            ["Settings.RestartAsAdmin"] = "เริ่มใหม่ในฐานะผู้ดูแลระบบ",
            ["Settings.AdminHint"] = "จำเป็นสำหรับการแปลกล่องโต้ตอบระบบ",
            ["Settings.RunAtStartup"] = "เปิด Side Translate เมื่อ Windows เริ่มทำงาน",
            ["Settings.Vocabulary"] = "คลังคำศัพท์", ["Settings.SaveTranslations"] = "บันทึกคำที่ฉันแปล",
            ["Settings.BrowseFolder"] = "เรียกดู…", ["Settings.ChooseFolder"] = "เลือกโฟลเดอร์ที่จะบันทึกคำศัพท์",
            ["Settings.Theme"] = "ธีม", ["Settings.ThemeLight"] = "สว่าง", ["Settings.ThemeDark"] = "มืด",
            ["Settings.Saved"] = "บันทึกแล้ว ✓",
            ["Button.Reset"] = "รีเซ็ต", ["Button.Save"] = "บันทึก", ["Button.Cancel"] = "ยกเลิก", ["Button.Exit"] = "ออกจากแอป",
            ["Confirm.Exit"] = "ออกจาก Side Translate ทั้งหมด?",
            ["Confirm.Reset"] = "รีเซ็ตการตั้งค่าทั้งหมด?",
            ["Title.Exit"] = "ออก", ["Title.Reset"] = "รีเซ็ตการตั้งค่า",
            ["TrayMenu.Settings"] = "การตั้งค่า", ["TrayMenu.Exit"] = "ออก"
        },
        ["vi"] = new() {
            ["Settings.Title"] = "Side Translate — Cài đặt",
            ["Settings.General"] = "Chung", ["Settings.UiLanguage"] = "Ngôn ngữ giao diện", ["Settings.TargetLanguage"] = "Ngôn ngữ đích",
            ["Settings.SecondLanguage"] = "Ngôn ngữ phụ", ["Settings.TextSize"] = "Cỡ chữ bản dịch",
            ["Settings.ShowCandidates"] = "Hiển thị các bản dịch ứng viên / từ loại",
            ["Settings.AutoSwitch"] = "Nếu lựa chọn trùng với ngôn ngữ đích, dịch sang ngôn ngữ phụ",
            ["Settings.Permissions"] = "Quyền",
            ["Settings.CurrentlyStandard"] = "Hiện tại: Người dùng tiêu chuẩn", ["Settings.CurrentlyAdmin"] = "Hiện tại: Quản trị viên",
            ["Settings.AlwaysRunAsAdmin"] = "Luôn chạy với quyền quản trị",
            ["Settings.RestartAsAdmin"] = "Khởi động lại với quyền quản trị",
            ["Settings.AdminHint"] = "Cần thiết để dịch hộp thoại hệ thống.",
            ["Settings.RunAtStartup"] = "Khởi động Side Translate cùng Windows",
            ["Settings.Vocabulary"] = "Từ vựng", ["Settings.SaveTranslations"] = "Lưu các từ tôi đã dịch",
            ["Settings.BrowseFolder"] = "Duyệt…", ["Settings.ChooseFolder"] = "Chọn nơi lưu từ vựng",
            ["Settings.Theme"] = "Giao diện", ["Settings.ThemeLight"] = "Sáng", ["Settings.ThemeDark"] = "Tối",
            ["Settings.Saved"] = "Đã lưu ✓",
            ["Button.Reset"] = "Đặt lại", ["Button.Save"] = "Lưu", ["Button.Cancel"] = "Hủy", ["Button.Exit"] = "Thoát",
            ["Confirm.Exit"] = "Thoát hoàn toàn Side Translate?",
            ["Confirm.Reset"] = "Đặt lại tất cả cài đặt?",
            ["Title.Exit"] = "Thoát", ["Title.Reset"] = "Đặt lại cài đặt",
            ["TrayMenu.Settings"] = "Cài đặt", ["TrayMenu.Exit"] = "Thoát"
        },
        ["id"] = new() {
            ["Settings.Title"] = "Side Translate — Pengaturan",
            ["Settings.General"] = "Umum", ["Settings.UiLanguage"] = "Bahasa antarmuka", ["Settings.TargetLanguage"] = "Bahasa target",
            ["Settings.SecondLanguage"] = "Bahasa kedua", ["Settings.TextSize"] = "Ukuran teks terjemahan",
            ["Settings.ShowCandidates"] = "Tampilkan terjemahan kandidat / kelas kata",
            ["Settings.AutoSwitch"] = "Jika pilihan cocok dengan target, terjemahkan ke bahasa kedua",
            ["Settings.Permissions"] = "Izin",
            ["Settings.CurrentlyStandard"] = "Saat ini: Pengguna standar", ["Settings.CurrentlyAdmin"] = "Saat ini: Administrator",
            ["Settings.AlwaysRunAsAdmin"] = "Selalu jalankan sebagai administrator",
            ["Settings.RestartAsAdmin"] = "Mulai ulang sebagai administrator",
            ["Settings.AdminHint"] = "Diperlukan untuk dialog sistem dan aplikasi elevated.",
            ["Settings.RunAtStartup"] = "Jalankan Side Translate saat Windows mulai",
            ["Settings.Vocabulary"] = "Kosakata", ["Settings.SaveTranslations"] = "Simpan kata-kata yang saya terjemahkan",
            ["Settings.BrowseFolder"] = "Telusuri…", ["Settings.ChooseFolder"] = "Pilih folder untuk menyimpan kosakata",
            ["Settings.Theme"] = "Tema", ["Settings.ThemeLight"] = "Terang", ["Settings.ThemeDark"] = "Gelap",
            ["Settings.Saved"] = "Disimpan ✓",
            ["Button.Reset"] = "Setel ulang", ["Button.Save"] = "Simpan", ["Button.Cancel"] = "Batal", ["Button.Exit"] = "Keluar",
            ["Confirm.Exit"] = "Keluar dari Side Translate sepenuhnya?",
            ["Confirm.Reset"] = "Setel ulang semua pengaturan?",
            ["Title.Exit"] = "Keluar", ["Title.Reset"] = "Setel ulang pengaturan",
            ["TrayMenu.Settings"] = "Pengaturan", ["TrayMenu.Exit"] = "Keluar"
        },
        ["ar"] = new() {
            ["Settings.Title"] = "Side Translate — الإعدادات",
            ["Settings.General"] = "عام", ["Settings.UiLanguage"] = "لغة الواجهة", ["Settings.TargetLanguage"] = "اللغة الهدف",
            ["Settings.SecondLanguage"] = "اللغة الثانية", ["Settings.TextSize"] = "حجم نص الترجمة",
            ["Settings.ShowCandidates"] = "إظهار الترجمات المرشحة / أجزاء الكلام للكلمات المفردة",
            ["Settings.AutoSwitch"] = "إذا تطابق التحديد مع اللغة الهدف، فترجم إلى اللغة الثانية",
            ["Settings.Permissions"] = "الأذونات",
            ["Settings.CurrentlyStandard"] = "حاليًا: مستخدم عادي", ["Settings.CurrentlyAdmin"] = "حاليًا: مسؤول",
            ["Settings.AlwaysRunAsAdmin"] = "التشغيل دائمًا كمسؤول",
            ["Settings.RestartAsAdmin"] = "إعادة التشغيل كمسؤول الآن",
            ["Settings.AdminHint"] = "مطلوب لترجمة النص في مربعات حوار النظام والتطبيقات بصلاحيات مرتفعة.",
            ["Settings.RunAtStartup"] = "تشغيل Side Translate عند بدء Windows",
            ["Settings.Vocabulary"] = "المفردات", ["Settings.SaveTranslations"] = "حفظ الكلمات التي أترجمها",
            ["Settings.BrowseFolder"] = "تصفح…", ["Settings.ChooseFolder"] = "اختر مكان حفظ المفردات",
            ["Settings.Theme"] = "السمة", ["Settings.ThemeLight"] = "فاتح", ["Settings.ThemeDark"] = "داكن",
            ["Settings.Saved"] = "تم الحفظ ✓",
            ["Button.Reset"] = "إعادة تعيين", ["Button.Save"] = "حفظ", ["Button.Cancel"] = "إلغاء", ["Button.Exit"] = "إنهاء التطبيق",
            ["Confirm.Exit"] = "هل تريد إنهاء Side Translate تمامًا؟",
            ["Confirm.Reset"] = "هل تريد إعادة تعيين جميع الإعدادات إلى القيم الافتراضية؟",
            ["Title.Exit"] = "إنهاء", ["Title.Reset"] = "إعادة تعيين الإعدادات",
            ["TrayMenu.Settings"] = "الإعدادات", ["TrayMenu.Exit"] = "إنهاء"
        },
    };
}
