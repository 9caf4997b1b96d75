namespace Apollo
{
    /// <summary>
    /// Pairs an item with a check mark for lists where rows are picked.
    /// </summary>
    public class Selectable<T> : Models.Observable
    {
        private bool _isSelected;

        public Selectable(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                OnPropertyChanged();
            }
        }
    }
}
