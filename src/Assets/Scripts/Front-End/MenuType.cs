/*
 * Two menu kinds, NORMAL and RESUME, in UMP.Prototype.
 */
namespace UMP.Prototype {
    public enum MenuType {
        NORMAL,
        RESUME
    }
}
