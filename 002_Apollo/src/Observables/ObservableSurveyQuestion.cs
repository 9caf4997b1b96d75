/*
 * Wraps a SurveyQuestion and its options, keeping a select-all flag, CollectiveSelect, in step
 * with the options' IsChecked values in both directions. For Checkbox questions the flag is true
 * when every option is checked, and writing it checks or unchecks them all; for Radio questions it
 * is true when nothing is selected, and writing true unchecks every option. Both directions share
 * _collectiveSelectPropertyChangedFlag: the side that writes to the other sets it first, and the
 * receiving side clears it and skips its usual reaction, which keeps the option handler and the
 * setter from driving each other in a loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Models;

namespace Apollo.Observables
{
    public class ObservableSurveyQuestion : Observable<SurveyQuestion>
    {
        public ObservableSurveyQuestion(SurveyQuestion entity) : base(entity)
        {
            // Set before the first write so the CollectiveSelect setter only stores and notifies
            // instead of pushing the value back to the options; the setter clears it. For a
            // SelectType that is neither Radio nor Checkbox no write happens and the flag stays
            // set, so the handler consumes the first option event it receives just to clear it.
            _collectiveSelectPropertyChangedFlag = true;
            switch ((Models.SelectType)entity.SelectType)
            {
                case Models.SelectType.Radio:
                    // The SurveyOptions getter builds and caches the option wrappers here, so
                    // their constructors run before any handler is attached below.
                    CollectiveSelect = SurveyOptions.All(x => (!x.IsCustom || string.IsNullOrEmpty(x.CustomAnswer)) && !x.IsChecked);
                    break;
                case Models.SelectType.Checkbox:
                    CollectiveSelect = SurveyOptions.All(x => x.IsChecked);
                    break;
            }

            foreach (var surveyOption in SurveyOptions)
            {
                // Only the options present now are subscribed; a list assigned later through
                // SurveyOptions gets no handler from this class.
                surveyOption.PropertyChanged += SurveyOption_PropertyChanged;
            }
        }

        private void SurveyOption_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A set flag means the event comes from a write the question made itself, so it is
            // dropped once and the flag cleared.
            if (_collectiveSelectPropertyChangedFlag)
            {
                _collectiveSelectPropertyChangedFlag = false;
                return;
            }
            // Events for any other property, CustomAnswer included, leave the select-all flag
            // alone.
            if (!e.PropertyName.Equals("IsChecked")) return;

            var result = false;
            switch ((Models.SelectType)SelectType)
            {
                case Models.SelectType.Radio:
                    result = SurveyOptions.All(x => (!x.IsCustom || string.IsNullOrEmpty(x.CustomAnswer)) && !x.IsChecked);
                    break;
                case Models.SelectType.Checkbox:
                    result = SurveyOptions.All(x => x.IsChecked);
                    break;
            }

            // An unchanged result needs no write; otherwise the flag is set so the setter stores
            // the value and notifies without touching the options again.
            if (result.Equals(this._collectiveSelect)) return;
            _collectiveSelectPropertyChangedFlag = true;
            this.CollectiveSelect = result;
        }

        /// <summary>
        /// 題目 Id
        /// </summary>
        public int Id
        {
            get => Entity.Id;
            set
            {
                if (Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 問卷 Id
        /// </summary>
        [Required]
        public int SurveyId
        {
            get => Entity.SurveyId;
            set
            {
                if (Equals(Entity.SurveyId, value)) return;
                Entity.SurveyId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 題目標題
        /// </summary>
        [Required]
        public string Title
        {
            get => Entity.Title;
            set
            {
                if (Equals(Entity.Title, value)) return;
                Entity.Title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 選項類型
        /// </summary>
        [Required]
        public int SelectType
        {
            get => Entity.SelectType;
            set
            {
                if (Equals(Entity.SelectType, value)) return;
                Entity.SelectType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 顯示順序
        /// </summary>
        public int DisplayOrder
        {
            get => Entity.DisplayOrder;
            set
            {
                if (Equals(Entity.DisplayOrder, value)) return;
                Entity.DisplayOrder = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 選擇題的選項顏色
        /// </summary>
        public Color? ChoiceColor
        {
            // An empty or null stored colour reads back as null.
            get => string.IsNullOrEmpty(Entity.ChoiceColor) ? null : (Color?)(ColorConverter.ConvertFromString(Entity.ChoiceColor));
            set
            {
                // Alpha is dropped: a colour with A=128, R=255, G=0, B=16 is stored as "#FF0010",
                // and reading it back through ColorConverter gives an opaque colour. Null is
                // stored as "", which the getter reads as null.
                var hexColor = "";
                if (value != null)
                {
                    hexColor =
                        $"#{value.Value.R:X2}{value.Value.G:X2}{value.Value.B:X2}";
                }

                if (Equals(Entity.ChoiceColor, hexColor)) return;
                Entity.ChoiceColor = hexColor;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 視覺辨識ID
        /// </summary>
        public int? VisualId
        {
            get => Entity.VisualId;
            set
            {
                if (Equals(Entity.VisualId, value)) return;
                Entity.VisualId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 建立帳號
        /// </summary>
        public string CreatedBy
        {
            get => Entity.CreatedBy;
            set
            {
                if (Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 建立時間
        /// </summary>
        public DateTime CreatedDateTime
        {
            get => Entity.CreatedDateTime;
            set
            {
                if (Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 選項
        /// </summary>
        public IList<ObservableSurveyOption> SurveyOptions
        {
            // Wrappers are built once and cached; the setter replaces the cache with the list it
            // is given.
            get => _surveyOptions ?? (_surveyOptions = Entity.SurveyOptions?.Select(x => new ObservableSurveyOption(x))
                       .ToList() ?? new List<ObservableSurveyOption>());
            set
            {
                // The setter returns early when the given wrappers hold the model's option
                // entities in the same order. A null list skips this check and clears both the
                // model's list and the cache, after which the getter caches a new empty list.
                if (value != null && Entity?.SurveyOptions?.SequenceEqual(value.Select(x => x?.Entity)) == true)
                    return;
                if (Entity == null) return;

                Entity.SurveyOptions = value?.Select(x => x?.Entity).ToList();
                // The given list becomes the cache as it is, so later reads return the caller's
                // own wrappers rather than new ones.
                _surveyOptions = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 全選
        /// </summary>
        public bool CollectiveSelect
        {
            get { return this._collectiveSelect; }
            set
            {
                // The value is stored before the flag check, so both paths leave _collectiveSelect
                // updated.
                this._collectiveSelect = value;
                if (_collectiveSelectPropertyChangedFlag)
                {
                    _collectiveSelectPropertyChangedFlag = false;
                    OnPropertyChanged("CollectiveSelect");
                    return;
                }
                switch ((Models.SelectType)this.SelectType)
                {
                    case Models.SelectType.Radio:
                        // Radio: writing false leaves every option as it is.
                        if (this._collectiveSelect)
                        {
                            foreach (var surveyOption in this.SurveyOptions)
                            {
                                // Set before each option write because that option's IsChecked
                                // setter raises its own events, and the handler must discard the
                                // first of them instead of recomputing.
                                _collectiveSelectPropertyChangedFlag = true;
                                surveyOption.IsChecked = false;
                            }
                        }
                        break;
                    case Models.SelectType.Checkbox:
                        foreach (var surveyOption in this.SurveyOptions)
                        {
                            _collectiveSelectPropertyChangedFlag = true;
                            surveyOption.IsChecked = this._collectiveSelect;
                        }
                        break;
                }
                OnPropertyChanged("CollectiveSelect");
            }
        }

        private bool _collectiveSelect;
        private IList<ObservableSurveyOption> _surveyOptions;
        private bool _collectiveSelectPropertyChangedFlag;

        public Visibility ColletiveSelectVisibility
        {
            // Hidden only when there is exactly one option; zero or several show it. Nothing
            // raises a change for this property when the options change.
            get { return SurveyOptions.Count == 1 ? Visibility.Hidden : Visibility.Visible; }
        }
    }
}
