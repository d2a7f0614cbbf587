using Microsoft.Win32;

namespace SideTranslate;

/// <summary>
/// The settings window. One instance at most; every text comes from Localization, so a saved UI
/// language relabels the window at once.
/// </summary>
internal sealed class SettingsForm : Form
{
    /// <summary>
    /// A per-user Run entry starts the app at logon for this user only, and writing it needs no
    /// elevation.
    /// </summary>
    private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
    private const string RunValueName = "SideTranslate";

    /// <summary>
    /// The one open settings window. It is cleared on FormClosed so the next ShowSettings builds a
    /// fresh one.
    /// </summary>
    private static SettingsForm? instance;

    private readonly TableLayoutPanel table = new() { AutoSize = true, ColumnCount = 2, Location = new Point(12, 12) };
    private readonly Label generalHeader = Header();
    private readonly Label uiLanguageLabel = Caption();
    private readonly ComboBox uiLanguageBox = LanguageBox();
    private readonly Label targetLabel = Caption();
    private readonly ComboBox targetBox = LanguageBox();
    private readonly Label secondLabel = Caption();
    private readonly ComboBox secondBox = LanguageBox();
    private readonly Label textSizeLabel = Caption();
    /// <summary>
    /// LoadValues clamps to the same 8 to 48 range, because setting Value outside Minimum and
    /// Maximum throws.
    /// </summary>
    private readonly NumericUpDown textSizeBox = new() { Minimum = 8, Maximum = 48, Width = 60 };
    private readonly CheckBox candidatesBox = Check();
    private readonly CheckBox autoSwitchBox = Check();
    private readonly Label themeLabel = Caption();
    private readonly RadioButton lightButton = new() { AutoSize = true };
    private readonly RadioButton darkButton = new() { AutoSize = true };
    private readonly Label permissionsHeader = Header();
    private readonly Label elevationLabel = Caption();
    private readonly CheckBox alwaysAdminBox = Check();
    private readonly Button restartAdminButton = new() { AutoSize = true };
    private readonly Label adminHintLabel = new() { AutoSize = true, MaximumSize = new Size(460, 0), ForeColor = SystemColors.GrayText };
    private readonly CheckBox runAtStartupBox = Check();
    private readonly Label vocabularyHeader = Header();
    private readonly CheckBox saveTranslationsBox = Check();
    private readonly TextBox folderBox = new() { Width = 300 };
    private readonly Button browseButton = new() { AutoSize = true };
    private readonly Button resetButton = new() { AutoSize = true };
    private readonly Button saveButton = new() { AutoSize = true };
    private readonly Button cancelButton = new() { AutoSize = true };
    private readonly Button exitButton = new() { AutoSize = true };
    private readonly Label savedLabel = new() { AutoSize = true, ForeColor = Color.SeaGreen, Visible = false };
    /// <summary>
    /// Hides the "saved" note two seconds after the last save.
    /// </summary>
    private readonly System.Windows.Forms.Timer savedTimer = new() { Interval = 2000 };

    private SettingsForm()
    {
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;

        // Fixed column widths: Mono does not widen auto-sized columns for controls spanning both.
        table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
        table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 380));
        AddRow(generalHeader);
        AddRow(uiLanguageLabel, uiLanguageBox);
        AddRow(targetLabel, targetBox);
        AddRow(secondLabel, secondBox);
        AddRow(textSizeLabel, textSizeBox);
        AddRow(candidatesBox);
        AddRow(autoSwitchBox);
        AddRow(themeLabel, Row(lightButton, darkButton));
        AddRow(permissionsHeader);
        AddRow(elevationLabel);
        AddRow(alwaysAdminBox);
        AddRow(restartAdminButton);
        AddRow(adminHintLabel);
        AddRow(runAtStartupBox);
        AddRow(vocabularyHeader);
        AddRow(saveTranslationsBox);
        AddRow(Row(folderBox, browseButton));
        AddRow(Row(resetButton, saveButton, cancelButton, exitButton, savedLabel));
        Controls.Add(table);

        // Offered only while the process is not already elevated.
        restartAdminButton.Visible = !ElevationHelper.IsElevated;
        restartAdminButton.Click += (_, _) =>
        {
            // The flag is set before Application.Exit, so it is already in place when the message
            // loop ends.
            Program.RestartAsAdminRequested = true;
            Application.Exit();
        };
        browseButton.Click += (_, _) => BrowseFolder();
        saveButton.Click += (_, _) => SaveAndApply();
        resetButton.Click += (_, _) => ResetToDefaults();
        cancelButton.Click += (_, _) => Close();
        exitButton.Click += (_, _) => ExitApp();
        savedTimer.Tick += (_, _) =>
        {
            savedTimer.Stop();
            savedLabel.Visible = false;
        };
        // Enter saves. Esc closes the window and keeps none of the edits.
        AcceptButton = saveButton;
        CancelButton = cancelButton;

        // This must run before LoadValues. ApplyTexts fills the combo boxes, and setting
        // SelectedIndex on an empty ComboBox throws.
        ApplyTexts();
        LoadValues(AppSettings.Current);
    }

    public static void ShowSettings()
    {
        if (instance is null || instance.IsDisposed)
        {
            instance = new SettingsForm();
            instance.FormClosed += (_, _) => instance = null;
            instance.Show();
            return;
        }

        // A minimized window is restored first, or Activate leaves it on the taskbar only.
        if (instance.WindowState == FormWindowState.Minimized)
        {
            instance.WindowState = FormWindowState.Normal;
        }

        instance.BringToFront();
        instance.Activate();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        // The timer is not a control of the form, so closing the form would not dispose it
        // otherwise.
        savedTimer.Dispose();
        base.OnFormClosed(e);
    }

    private void LoadValues(AppSettings settings)
    {
        uiLanguageBox.SelectedIndex = IndexOfCode(settings.UiLanguage);
        targetBox.SelectedIndex = IndexOfCode(settings.TargetLanguage);
        secondBox.SelectedIndex = IndexOfCode(settings.SecondLanguage);
        // Out-of-range saved sizes are pulled to the nearest bound: 60 shows as 48, 4 shows as 8.
        textSizeBox.Value = Math.Max(8, Math.Min(48, settings.PopupTextSize));
        candidatesBox.Checked = settings.ShowCandidates;
        autoSwitchBox.Checked = settings.AutoSwitch;
        darkButton.Checked = settings.DarkTheme;
        lightButton.Checked = !settings.DarkTheme;
        alwaysAdminBox.Checked = settings.AlwaysRunAsAdmin;
        saveTranslationsBox.Checked = settings.SaveTranslations;
        folderBox.Text = settings.VocabularyFolder;
        // The Run entry itself is the truth: it may have been removed outside this window.
        using var runKey = Registry.CurrentUser.OpenSubKey(RunKeyPath);
        // Only the presence of the value is checked, not the path it holds.
        runAtStartupBox.Checked = runKey?.GetValue(RunValueName) is not null;
    }

    private void ApplyTexts()
    {
        Text = Localization.Get("Settings.Title");
        generalHeader.Text = Localization.Get("Settings.General");
        uiLanguageLabel.Text = Localization.Get("Settings.UiLanguage");
        targetLabel.Text = Localization.Get("Settings.TargetLanguage");
        secondLabel.Text = Localization.Get("Settings.SecondLanguage");
        textSizeLabel.Text = Localization.Get("Settings.TextSize");
        candidatesBox.Text = Localization.Get("Settings.ShowCandidates");
        autoSwitchBox.Text = Localization.Get("Settings.AutoSwitch");
        themeLabel.Text = Localization.Get("Settings.Theme");
        lightButton.Text = Localization.Get("Settings.ThemeLight");
        darkButton.Text = Localization.Get("Settings.ThemeDark");
        permissionsHeader.Text = Localization.Get("Settings.Permissions");
        elevationLabel.Text = Localization.Get(ElevationHelper.IsElevated ? "Settings.CurrentlyAdmin" : "Settings.CurrentlyStandard");
        alwaysAdminBox.Text = Localization.Get("Settings.AlwaysRunAsAdmin");
        restartAdminButton.Text = Localization.Get("Settings.RestartAsAdmin");
        adminHintLabel.Text = Localization.Get("Settings.AdminHint");
        runAtStartupBox.Text = Localization.Get("Settings.RunAtStartup");
        vocabularyHeader.Text = Localization.Get("Settings.Vocabulary");
        saveTranslationsBox.Text = Localization.Get("Settings.SaveTranslations");
        browseButton.Text = Localization.Get("Settings.BrowseFolder");
        resetButton.Text = Localization.Get("Button.Reset");
        saveButton.Text = Localization.Get("Button.Save");
        cancelButton.Text = Localization.Get("Button.Cancel");
        exitButton.Text = Localization.Get("Button.Exit");
        savedLabel.Text = Localization.Get("Settings.Saved");
        // The UI language shows each language by its own name; the other two in the UI language.
        FillLanguages(uiLanguageBox, Localization.GetLanguageName);
        FillLanguages(targetBox, Localization.GetLanguageNameInUi);
        FillLanguages(secondBox, Localization.GetLanguageNameInUi);
        // Labels in another language take other room: lay the table out anew and fit the window to it.
        PerformLayout();
        ClientSize = new Size(table.Width + 24, table.Height + 24);
    }

    private void SaveAndApply()
    {
        var settings = AppSettings.Current;
        // All three boxes list UiLanguageCodes in order, so index i is code i. The index is never
        // -1, since IndexOfCode returns at least 0 and DropDownList allows no free text.
        settings.UiLanguage = Localization.UiLanguageCodes[uiLanguageBox.SelectedIndex];
        settings.TargetLanguage = Localization.UiLanguageCodes[targetBox.SelectedIndex];
        settings.SecondLanguage = Localization.UiLanguageCodes[secondBox.SelectedIndex];
        // Value stays within 8 to 48, so the cast to int loses nothing.
        settings.PopupTextSize = (int)textSizeBox.Value;
        settings.ShowCandidates = candidatesBox.Checked;
        settings.AutoSwitch = autoSwitchBox.Checked;
        settings.DarkTheme = darkButton.Checked;
        settings.AlwaysRunAsAdmin = alwaysAdminBox.Checked;
        settings.SaveTranslations = saveTranslationsBox.Checked;
        settings.VocabularyFolder = folderBox.Text.Trim();
        // Settings are written before the Run entry. If the registry step throws, the settings
        // stay saved.
        settings.Save();

        using (var runKey = Registry.CurrentUser.CreateSubKey(RunKeyPath))
        {
            if (runAtStartupBox.Checked)
            {
                // The path is quoted so a space in it does not split the command line.
                runKey.SetValue(RunValueName, "\"" + ElevationHelper.GetExePath() + "\" --silent");
            }
            else
            {
                // Unchecking when no entry exists is not an error.
                runKey.DeleteValue(RunValueName, throwOnMissingValue: false);
            }
        }

        ApplyTexts();
        savedLabel.Visible = true;
        // Stop before Start restarts the count, so repeated saves keep the note up for two seconds
        // after the last one.
        savedTimer.Stop();
        savedTimer.Start();
    }

    private void ResetToDefaults()
    {
        if (MessageBox.Show(this, Localization.Get("Confirm.Reset"), Localization.Get("Title.Reset"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        {
            return;
        }

        // Only what the window shows goes back to its default; the service address and the
        // popup size cap are not the window's to reset.
        LoadValues(new AppSettings());
        // LoadValues just read the Run entry back from the registry, so the default has to be set
        // here.
        runAtStartupBox.Checked = false;
        // Reset takes effect at once, with no separate Save needed.
        SaveAndApply();
    }

    private void ExitApp()
    {
        if (MessageBox.Show(this, Localization.Get("Confirm.Exit"), Localization.Get("Title.Exit"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            Application.Exit();
        }
    }

    private void BrowseFolder()
    {
        using var dialog = new FolderBrowserDialog
        {
            Description = Localization.Get("Settings.ChooseFolder"),
            SelectedPath = folderBox.Text
        };
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            folderBox.Text = dialog.SelectedPath;
        }
    }

    /// <summary>
    /// An unknown or empty code selects the first language instead of leaving no selection.
    /// </summary>
    private static int IndexOfCode(string code) => Math.Max(0, Array.IndexOf(Localization.UiLanguageCodes, code));

    /// <summary>
    /// Items.Clear resets SelectedIndex to -1, so the index is kept and put back. The list length
    /// does not change, so the index stays valid.
    /// </summary>
    private static void FillLanguages(ComboBox box, Func<string, string> name)
    {
        var selected = box.SelectedIndex;
        box.Items.Clear();
        box.Items.AddRange(Localization.UiLanguageCodes.Select(name).ToArray<object>());
        box.SelectedIndex = selected;
    }

    /// <summary>
    /// A lone control spans both columns. A pair fills the label and field cells.
    /// </summary>
    private void AddRow(Control control, Control? second = null)
    {
        table.Controls.Add(control);
        if (second is null)
        {
            table.SetColumnSpan(control, 2);
        }
        else
        {
            table.Controls.Add(second);
        }
    }

    private static FlowLayoutPanel Row(params Control[] controls)
    {
        // No wrapping keeps the controls on one line, and no margin lines the row up with the
        // other cells.
        var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = Padding.Empty };
        row.Controls.AddRange(controls);
        return row;
    }

    private static Label Header() => new() { AutoSize = true, Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold), Margin = new Padding(3, 10, 3, 3) };

    private static Label Caption() => new() { AutoSize = true, Anchor = AnchorStyles.Left };

    private static CheckBox Check() => new() { AutoSize = true };

    private static ComboBox LanguageBox() => new() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
}
