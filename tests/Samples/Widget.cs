// Calls for the member reference replacer tests to rewrite: each Callers method makes one call
// that a rule moves from an old member of Widget to a new one.
using System;

namespace Samples
{
    /// <summary>
    /// Each old member has a new member of the same kind (OldField/NewField, Name/Title,
    /// Size/Length, Changed/Updated, Reset/ResetAll, Count/LongCount). Their results differ, so a
    /// test can tell which member a rewritten call reached.
    /// </summary>
    public class Widget
    {
        public int OldField = 1;
        public int NewField = 2;
        public int Resets;

        public string Name() => "old";
        public string Title() => "new";
        public string Version() => "instance";
        public int Size => 3;
        public int Length => 4;
        public event EventHandler Changed;
        public event EventHandler Updated;
        public bool HasUpdatedHandlers => Updated != null;
        public void Reset() => Resets += 1;
        public int ResetAll() => Resets += 10;
        public int Count() => 1;
        public long LongCount() => 2;
    }

    /// <summary>
    /// Returns "static" where Widget.Version returns "instance", so a call moved from the instance
    /// method to this one can be told apart.
    /// </summary>
    public static class WidgetInfo
    {
        public static string Version() => "static";
    }

    public static class Callers
    {
        public static string CallName() => new Widget().Name();
        public static string CallVersion() => new Widget().Version();
        public static int ReadSize() => new Widget().Size;
        public static int ReadOldField() => new Widget().OldField;
        public static int CallCount() => new Widget().Count();

        public static bool AddChanged()
        {
            var widget = new Widget();
            widget.Changed += (sender, e) => { };
            // This is true only if the += above was moved from Changed to Updated.
            return widget.HasUpdatedHandlers;
        }

        public static int CallReset()
        {
            var widget = new Widget();
            widget.Reset();
            // This gives 1 if the call still goes to Reset and 10 if it was moved to ResetAll.
            return widget.Resets;
        }
    }
}
