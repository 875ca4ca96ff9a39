/*
 * Lists localization table formats; Csv is the only one.
 */
namespace Translation {
    public enum ELangFormat {
        Csv
    }
}
