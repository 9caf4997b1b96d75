/*
 * Wraps one MallGame entity so a view can edit it through change-notifying properties. Each
 * property except GameName reads and writes through Entity. A setter returns early when
 * object.Equals finds the value unchanged; otherwise it updates the entity first and then calls
 * OnPropertyChanged with the property's name.
 */
using Models;

namespace Apollo.Observables
{
    public class ObservableMallGame : Observable<MallGame>
    {
        public ObservableMallGame(MallGame entity) : base(entity)
        {
        }

        /// <summary>
        /// The key is writable like every other field and is passed straight through with no guard
        /// beyond the equality check.
        /// </summary>
        public int Id
        {
            get => Entity.Id;
            set
            {
                if (Equals(Entity.Id, value))
                {
                    return;
                }

                Entity.Id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public string PublicLink
        {
            get => Entity.PublicLink;
            set
            {
                if (Equals(Entity.PublicLink, value))
                {
                    return;
                }

                Entity.PublicLink = value;
                OnPropertyChanged(nameof(PublicLink));
            }
        }

        /// <summary>
        /// Compared case-sensitively and checked against nothing here, not even a mall's Code or
        /// its 10-character validation limit.
        /// </summary>
        public string MallCode
        {
            get => Entity.MallCode;
            set
            {
                if (Equals(Entity.MallCode, value))
                {
                    return;
                }

                Entity.MallCode = value;
                OnPropertyChanged(nameof(MallCode));
            }
        }

        public string Name
        {
            get => Entity.Name;
            set
            {
                if (Equals(Entity.Name, value))
                {
                    return;
                }

                Entity.Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public int GameId
        {
            get => Entity.GameId;
            set
            {
                if (Equals(Entity.GameId, value))
                {
                    return;
                }

                Entity.GameId = value;
                OnPropertyChanged(nameof(GameId));
            }
        }

        /// <summary>
        /// Stored on the wrapper only, not on MallGame, so it is not updated when GameId changes
        /// and must be set separately.
        /// </summary>
        public string GameName { get; set; }

        /// <summary>
        /// StartDate and EndDate are set separately and nothing orders them, so an EndDate before
        /// StartDate is stored as given. DateTime equality ignores Kind.
        /// </summary>
        public System.DateTime StartDate
        {
            get => Entity.StartDate;
            set
            {
                if (Equals(Entity.StartDate, value))
                {
                    return;
                }

                Entity.StartDate = value;
                OnPropertyChanged(nameof(StartDate));
            }
        }

        public System.DateTime EndDate
        {
            get => Entity.EndDate;
            set
            {
                if (Equals(Entity.EndDate, value))
                {
                    return;
                }

                Entity.EndDate = value;
                OnPropertyChanged(nameof(EndDate));
            }
        }

        /// <summary>
        /// No format check is made, so any string, null included, is stored.
        /// </summary>
        public string CallbackUrl
        {
            get => Entity.CallbackUrl;
            set
            {
                if (Equals(Entity.CallbackUrl, value))
                {
                    return;
                }

                Entity.CallbackUrl = value;
                OnPropertyChanged(nameof(CallbackUrl));
            }
        }

        public string CreatedBy
        {
            get => Entity.CreatedBy;
            set
            {
                if (Equals(Entity.CreatedBy, value))
                {
                    return;
                }

                Entity.CreatedBy = value;
                OnPropertyChanged(nameof(CreatedBy));
            }
        }

        public System.DateTime CreatedDateTime
        {
            get => Entity.CreatedDateTime;
            set
            {
                if (Equals(Entity.CreatedDateTime, value))
                {
                    return;
                }

                Entity.CreatedDateTime = value;
                OnPropertyChanged(nameof(CreatedDateTime));
            }
        }

        public string ModifiedBy
        {
            get => Entity.ModifiedBy;
            set
            {
                if (Equals(Entity.ModifiedBy, value))
                {
                    return;
                }

                Entity.ModifiedBy = value;
                OnPropertyChanged(nameof(ModifiedBy));
            }
        }

        /// <summary>
        /// Nullable, so clearing it to null counts as a change; no setter here fills it or
        /// ModifiedBy when other properties change.
        /// </summary>
        public System.DateTime? ModifiedDateTime
        {
            get => Entity.ModifiedDateTime;
            set
            {
                if (Equals(Entity.ModifiedDateTime, value))
                {
                    return;
                }

                Entity.ModifiedDateTime = value;
                OnPropertyChanged(nameof(ModifiedDateTime));
            }
        }
    }
}
