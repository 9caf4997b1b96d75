/*
 * Wraps a RevokedReceipt entity for data binding. Each property reads straight from Entity, and
 * each setter writes to Entity and calls OnPropertyChanged only when the new value differs from
 * the stored one. The wrapper keeps no copy of its own, so every accepted change lands in the
 * entity given to the constructor. The check uses object.Equals, which compares strings and value
 * types by content and compares lists by reference.
 */
using Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Apollo.Observables
{
    /// <summary>
    /// ObservableClass for RevokedReceipt
    /// </summary>
    public class ObservableRevokedReceipt : Observable<RevokedReceipt>
    {
        /// <summary>
        /// The entity goes straight to the base constructor, and all later reads and writes reach
        /// it through Entity.
        /// </summary>
        public ObservableRevokedReceipt(RevokedReceipt entity) : base(entity)
        {
        }

        public decimal Amount
        {
            get { return Entity.Amount; }
            set
            {
                // Decimal equality ignores scale. If 10.0 is held and 10.00 is set, the setter
                // returns early, keeps 10.0 and raises no notice.
                if (object.Equals(Entity.Amount, value)) return;
                Entity.Amount = value;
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

        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                // DateTime equality compares ticks only. A value that differs only in Kind counts
                // as unchanged, so the stored Kind stays.
                if (object.Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public int Id
        {
            get { return Entity.Id; }
            set
            {
                if (object.Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged();
            }
        }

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

        public string MobilePhone
        {
            get { return Entity.MobilePhone; }
            set
            {
                if (object.Equals(Entity.MobilePhone, value)) return;
                Entity.MobilePhone = value;
                OnPropertyChanged();
            }
        }

        public string Number
        {
            get { return Entity.Number; }
            set
            {
                if (object.Equals(Entity.Number, value)) return;
                Entity.Number = value;
                OnPropertyChanged();
            }
        }

        public DateTime ReceiptDateTime
        {
            get { return Entity.ReceiptDateTime; }
            set
            {
                if (object.Equals(Entity.ReceiptDateTime, value)) return;
                Entity.ReceiptDateTime = value;
                OnPropertyChanged();
            }
        }

        public int? ReceiptRevokeId
        {
            get { return Entity.ReceiptRevokeId; }
            set
            {
                // A boxed int? with no value is null, so null and 0 differ here. Clearing an id of
                // 0 to null stores null and notifies.
                if (object.Equals(Entity.ReceiptRevokeId, value)) return;
                Entity.ReceiptRevokeId = value;
                OnPropertyChanged();
            }
        }

        public string RevokedBy
        {
            get { return Entity.RevokedBy; }
            set
            {
                if (object.Equals(Entity.RevokedBy, value)) return;
                Entity.RevokedBy = value;
                OnPropertyChanged();
            }
        }

        public DateTime RevokedDateTime
        {
            get { return Entity.RevokedDateTime; }
            set
            {
                if (object.Equals(Entity.RevokedDateTime, value)) return;
                Entity.RevokedDateTime = value;
                OnPropertyChanged();
            }
        }

        public string RevokeDescription
        {
            get { return Entity.RevokeDescription; }
            set
            {
                if (object.Equals(Entity.RevokeDescription, value)) return;
                Entity.RevokeDescription = value;
                OnPropertyChanged();
            }
        }

        public string TerminalNumber
        {
            get { return Entity.TerminalNumber; }
            set
            {
                if (object.Equals(Entity.TerminalNumber, value)) return;
                Entity.TerminalNumber = value;
                OnPropertyChanged();
            }
        }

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

        public List<Tag> Tags
        {
            // The getter returns the entity's own list, so adding or removing tags through it
            // changes the entity without a change notice.
            get { return Entity.Tags; }
            set
            {
                // A different list with the same tags still passes this check and replaces the
                // stored one, because lists are compared by reference. The entity then keeps a
                // ToList copy, not the caller's list. A null value returns early only when the
                // entity list is already null; otherwise ToList receives null and throws
                // ArgumentNullException.
                if (object.Equals(Entity.Tags, value)) return;
                Entity.Tags = value.ToList();
                OnPropertyChanged();
            }
        }
    }
}
