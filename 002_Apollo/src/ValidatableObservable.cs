using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using LocalizationService;

namespace Apollo
{
    /// <summary>
    /// Bindable model whose data-annotation rules are checked again after every change notice;
    /// the errors are kept per property name and reported to WPF through INotifyDataErrorInfo.
    /// </summary>
    public abstract class ValidatableObservable : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors
        {
            get { lock (Lock) { return _errors.Count > 0; } }
        }

        /// <summary>
        /// Names of the properties that hold at least one error.
        /// </summary>
        public List<string> ErrorFieldNames
        {
            get { lock (Lock) { return _errors.Keys.ToList(); } }
        }

        public List<string> TranslatedErrorFieldNames => ErrorFieldNames.Select(x => x.Translate()).ToList();

        /// <summary>
        /// Guards the error list; derived rules add their errors under it too.
        /// </summary>
        protected object Lock { get; } = new object();

        /// <summary>
        /// Gives null, not an empty list, when the property has no error.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            lock (Lock)
            {
                return propertyName != null && _errors.TryGetValue(propertyName, out var errors) ? errors.ToList() : null;
            }
        }

        /// <summary>
        /// Replaces every error held with the results of the validation attributes on this
        /// object's properties. Overrides add their own rules after calling this.
        /// </summary>
        public virtual ValidationContext Validate()
        {
            var context = new ValidationContext(this);
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(this, context, results, true);
            lock (Lock)
            {
                ClearErrors();
                foreach (var result in results)
                    foreach (var memberName in result.MemberNames)
                        AddToErrors(memberName, new List<string> { result.ErrorMessage });
            }

            return context;
        }

        protected void ClearErrors()
        {
            string[] names;
            lock (Lock)
            {
                names = _errors.Keys.ToArray();
                _errors.Clear();
            }

            foreach (var name in names) OnErrorsChanged(name);
        }

        protected void AddToErrors(string propertyName, List<string> errors)
        {
            lock (Lock)
            {
                if (!_errors.TryGetValue(propertyName, out var list)) _errors[propertyName] = list = new List<string>();
                list.AddRange(errors);
            }

            OnErrorsChanged(propertyName);
        }

        protected void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Subscribers are told first, then the object is validated again.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            Validate();
        }
    }
}
