/*
 * Wraps a ShopImage entity for data binding. Each property reads from Entity, and each setter
 * writes to it and calls OnPropertyChanged only when object.Equals finds the value changed.
 * MallCode and ShopBoardName carry Required for a validator; no setter here rejects any value.
 */
using Models;
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables
{
    /// <summary>
    /// ObservableClass for ShopImage
    /// </summary>
    public class ObservableShopImage : Observable<ShopImage>
    {
        public ObservableShopImage(ShopImage entity) : base(entity)
        {
        }

        public int Id
        {
            get { return Entity.Id; }
            set
            {
                // For an int, equality is by value, so assigning the current id again raises no
                // notice.
                if (object.Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Required is only a marker that a validator reads. The setter still stores null or an
        /// empty string.
        /// </summary>
        [Required]
        public string MallCode
        {
            get { return Entity.MallCode; }
            set
            {
                if (object.Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        [Required]
        public string ShopBoardName
        {
            get { return Entity.ShopBoardName; }
            set
            {
                if (object.Equals(Entity.ShopBoardName, value)) return;
                Entity.ShopBoardName = value;
                OnPropertyChanged();
            }
        }

        public string Name
        {
            get { return Entity.Name; }
            set
            {
                if (object.Equals(Entity.Name, value)) return;
                Entity.Name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the nullable visual ids elsewhere, this one is a plain int and cannot be cleared
        /// to null; unset, it reads 0.
        /// </summary>
        public int VisualId
        {
            get { return Entity.VisualId; }
            set
            {
                if (object.Equals(Entity.VisualId, value)) return;
                Entity.VisualId = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get { return Entity.Title; }
            set
            {
                if (object.Equals(Entity.Title, value)) return;
                Entity.Title = value;
                OnPropertyChanged();
            }
        }

        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (object.Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }

        public System.DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                // DateTime equality compares ticks only, so changing only the Kind of the same
                // instant raises no notice.
                if (object.Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public string UpdatedBy
        {
            get { return Entity.UpdatedBy; }
            set
            {
                if (object.Equals(Entity.UpdatedBy, value)) return;
                Entity.UpdatedBy = value;
                OnPropertyChanged();
            }
        }

        public System.DateTime? UpdatedDateTime
        {
            get { return Entity.UpdatedDateTime; }
            set
            {
                // Null and a value compare unequal, so clearing the update time to null stores it
                // and notifies.
                if (object.Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }
    }
}
