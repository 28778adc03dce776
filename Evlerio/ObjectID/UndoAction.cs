/*
 * Undo record kinds numbered one to four, so the default zero matches none of them.
 */
namespace Evlerio.ObjectID
{
    public enum UndoAction
    {
        ADD = 1, MODIFY = 2, DELETE = 3, START = 4
    }
}
