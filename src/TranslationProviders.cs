namespace SideTranslate;

internal sealed record DictionaryEntry(
    string PartOfSpeech,
    IReadOnlyList<string> Terms);

/// <summary>
/// Only the language fields and the transcription may be null.
/// </summary>
internal sealed record TranslationResult(
    string SourceText,
    string Text,
    IReadOnlyList<DictionaryEntry> Dictionary,
    string? Transcription = null,
    string? DetectedSource = null,
    string? TargetLanguage = null);
