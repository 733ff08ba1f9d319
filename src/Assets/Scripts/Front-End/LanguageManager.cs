// The current language, an index into every localised array (0 = English)
public static class LanguageManager {
    public static int language = 0;
}
