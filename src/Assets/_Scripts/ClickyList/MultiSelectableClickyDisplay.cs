// A row of a MultiSelectableClickyList: its Select() toggles its item and keeps the others selected.
public class MultiSelectableClickyDisplay<T> : SelectableClickyDisplay<T> where T : ISelectable
{
}
