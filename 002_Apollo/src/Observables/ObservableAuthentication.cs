/*
 * Wraps an Authentication model so that UI bindings can observe its mall code, password and
 * username. Each getter reads straight from the wrapped entity, and each setter writes back to it.
 * A setter raises a property-change notification only when the new value differs from the stored
 * one, so assigning the same value again is silent.
 */
namespace Apollo.Observables
{
    using Models;

    /// <summary>
    /// Observable view of <see cref="Authentication"/>
    /// </summary>
    public class ObservableAuthentication : Observable<Authentication>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableAuthentication"/> class.
        /// </summary>
        /// <param name="entity">
        /// Model authentication to be observed
        /// </param>
        public ObservableAuthentication(Authentication entity)
            : base(entity)
        {
        }

        /// <inheritdoc cref="Authentication.MallCode"/>
        public string MallCode
        {
            get => this.Entity.MallCode;

            set
            {
                // object.Equals treats two nulls as equal and compares strings by ordinal value,
                // so changing only the letter case, such as "abc" to "ABC", still counts as a
                // change.
                if (object.Equals(this.Entity.MallCode, value))
                {
                    return;
                }

                this.Entity.MallCode = value;
                // The notification is raised after the entity is updated, so a listener that reads
                // the property back gets the new value.
                this.OnPropertyChanged(nameof(this.MallCode));
            }
        }

        /// <inheritdoc cref="Authentication.Password"/>
        public string Password
        {
            get => this.Entity.Password;

            set
            {
                if (object.Equals(this.Entity.Password, value))
                {
                    return;
                }

                this.Entity.Password = value;
                this.OnPropertyChanged(nameof(this.Password));
            }
        }

        /// <inheritdoc cref="Authentication.Username"/>
        public string Username
        {
            get => this.Entity.Username;

            set
            {
                if (object.Equals(this.Entity.Username, value))
                {
                    return;
                }

                this.Entity.Username = value;
                this.OnPropertyChanged(nameof(this.Username));
            }
        }
    }
}
