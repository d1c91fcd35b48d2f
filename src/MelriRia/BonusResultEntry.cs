/*
 * Pair of an entry type and an untyped value, read-only outside the constructor; the generators
 * here store ints.
 */
namespace MelriRia
{
    public class BonusResultEntry
    {
        public BonusResultEntry(BonusEntryType entryType, object entryValue)
        {
            EntryType = entryType;
            EntryValue = entryValue;
        }

        public BonusEntryType EntryType { get; private set; }
        public object EntryValue { get; private set; }
    }
}
