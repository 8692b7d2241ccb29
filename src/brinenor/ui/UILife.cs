/*
 * Enumerates two scopes, Global and Local, in the brinenor.ui namespace.
 */
namespace brinenor.ui
{
    public enum UILife
    {
        Global,
        Local
    }
}
