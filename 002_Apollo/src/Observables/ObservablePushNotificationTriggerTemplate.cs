/*
 * Wraps a push notification trigger template for editing. Each property reads and writes one field
 * of the wrapped entity and raises OnPropertyChanged only when the static Equals says the value
 * changed. Every property except TitleContent goes through the entity cast to TriggerTemplate. The
 * wrapped object must therefore be a TriggerTemplate at runtime, or each such access throws
 * InvalidCastException.
 */
using Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Apollo.Observables
{
    public class ObservablePushNotificationTriggerTemplate : Observable<Models.PushNotificationTriggerTemplate>
    {
        public ObservablePushNotificationTriggerTemplate(PushNotificationTriggerTemplate entity) : base(entity)
        {
        }

        /// <summary>
        /// Equals(object, object) boxes both ints and compares them by value, so this behaves like
        /// == here.
        /// </summary>
        public new int Id
        {
            get => ((TriggerTemplate)Entity).Id;

            set
            {
                if (Equals(((TriggerTemplate)Entity).Id, value))
                    return;

                ((TriggerTemplate)Entity).Id = value;
                OnPropertyChanged();
            }
        }

		public new int TriggerTypeId
		{
			get => ((TriggerTemplate)Entity).TriggerTypeId;

			set
			{
				if (Equals(((TriggerTemplate)Entity).TriggerTypeId, value))
					return;

				((TriggerTemplate)Entity).TriggerTypeId = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Field, FromValue and ToValue are plain strings held as given; nothing here parses them
		/// or compares FromValue with ToValue.
		/// </summary>
		public new string Field
		{
			get => ((TriggerTemplate)Entity).Field;

            set
            {
				if (Equals(((TriggerTemplate)Entity).Field, value))
					return;

				((TriggerTemplate)Entity).Field = value;
				OnPropertyChanged();
            }
		}

		public new string FromValue
		{
			get => ((TriggerTemplate)Entity).FromValue;

			set
			{
				if (Equals(((TriggerTemplate)Entity).FromValue, value))
					return;


				((TriggerTemplate)Entity).FromValue = value;
				OnPropertyChanged();
			}
		}

		public new string ToValue
		{
			get => ((TriggerTemplate)Entity).ToValue;

			set
			{
				if (Equals(((TriggerTemplate)Entity).ToValue, value))
					return;

				((TriggerTemplate)Entity).ToValue = value;
				OnPropertyChanged();
			}
		}

		public new string MallCode
		{
			get => ((TriggerTemplate)Entity).MallCode;

			set
			{
				if (Equals(((TriggerTemplate)Entity).MallCode, value))
					return;

				((TriggerTemplate)Entity).MallCode = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// TitleContent is the only property read without the TriggerTemplate cast, so it works on
		/// the entity as typed in Observable&lt;PushNotificationTriggerTemplate&gt;.
		/// </summary>
		public new string TitleContent
		{
            get => Entity.TitleContent;

			set
			{
                if (Equals(Entity.TitleContent, value))
                    return;

                Entity.TitleContent = value;
                OnPropertyChanged();
            }
		}

		public new string TemplateContent
		{
			get => ((TriggerTemplate)Entity).TemplateContent;

			set
			{
				if (Equals(((TriggerTemplate)Entity).TemplateContent, value))
					return;

				((TriggerTemplate)Entity).TemplateContent = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Equals on two Guid? values treats two nulls as equal, so clearing an already empty
		/// filter raises no notification.
		/// </summary>
		public new Guid? MemberFilterId
		{
			get => ((TriggerTemplate)Entity).MemberFilterId;

			set
			{
				if (Equals(((TriggerTemplate)Entity).MemberFilterId, value))
					return;

				((TriggerTemplate)Entity).MemberFilterId = value;
				OnPropertyChanged();
			}
		}

		public new bool IsActive
		{
			get => ((TriggerTemplate)Entity).IsActive;

			set
			{
				if (Equals(((TriggerTemplate)Entity).IsActive, value))
					return;

				((TriggerTemplate)Entity).IsActive = value;
				OnPropertyChanged();
			}
		}

		public new string CreatedBy
		{
			get => ((TriggerTemplate)Entity).CreatedBy;

			set
			{
				if (Equals(((TriggerTemplate)Entity).CreatedBy, value))
					return;

				((TriggerTemplate)Entity).CreatedBy = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Audit fields are settable like any other property here; nothing in this class fills them
		/// in automatically.
		/// </summary>
		public new DateTime CreatedDateTime
		{
			get => ((TriggerTemplate)Entity).CreatedDateTime;

			set
			{
				if (Equals(((TriggerTemplate)Entity).CreatedDateTime, value))
					return;

				((TriggerTemplate)Entity).CreatedDateTime = value;
				OnPropertyChanged();
			}
		}

		public new string UpdatedBy
		{
			get => ((TriggerTemplate)Entity).UpdatedBy;

			set
			{
				if (Equals(((TriggerTemplate)Entity).UpdatedBy, value))
					return;

				((TriggerTemplate)Entity).UpdatedBy = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// A null UpdatedDateTime never equals a set time, so assigning a time to a null field
		/// always notifies.
		/// </summary>
		public new DateTime? UpdatedDateTime
		{
			get => ((TriggerTemplate)Entity).UpdatedDateTime;

			set
			{
				if (Equals(((TriggerTemplate)Entity).UpdatedDateTime, value))
					return;

				((TriggerTemplate)Entity).UpdatedDateTime = value;
				OnPropertyChanged();
			}
		}
	}
}
