/*
 * Wraps a SurveyOption model for a view where users pick options. Most properties forward to
 * Entity and notify only on change, but the selection state lives in two private fields, seeded
 * once in the constructor from the option's stored answer and not written back to the model.
 * IsChecked and CustomAnswer keep each other consistent: a non-empty custom answer checks the
 * option, and unchecking clears the custom answer. ObservableSurveyQuestion listens for the
 * IsChecked changes raised here to maintain its select-all flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Threading;

namespace Apollo.Observables
{
    public class ObservableSurveyOption : Observable<Models.SurveyOption>
    {
        public ObservableSurveyOption(Models.SurveyOption entity) : base(entity)
        {
            // An option starts checked when its model already carries an answer.
            IsChecked = Entity.SurveyAnswer != null;

            // Only a non-empty stored custom answer is copied; going through the CustomAnswer
            // setter sets IsChecked to true again.
            if (string.IsNullOrEmpty(Entity.SurveyAnswer?.CustomAnswer)) return;

            CustomAnswer = Entity.SurveyAnswer?.CustomAnswer;
        }

        /// <summary>
        /// GroupName is a plain auto-property, so changing it sends no notification.
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 選項 Id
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
        /// 題目 Id
        /// </summary>
        [Required]
        public int QuestionId
        {
            get => Entity.QuestionId;
            set
            {
                if (Equals(Entity.QuestionId, value)) return;
                Entity.QuestionId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 選項標題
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
        /// 是否為自填選項
        /// </summary>
        [Required]
        public bool IsCustom
        {
            get => Entity.IsCustom;
            set
            {
                if (Equals(Entity.IsCustom, value)) return;
                Entity.IsCustom = value;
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
        /// 視覺展現X1坐標
        /// </summary>
        public int? X1
        {
            get => Entity.X1;
            set
            {
                if (Equals(Entity.X1, value)) return;
                Entity.X1 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 視覺展現X2坐標
        /// </summary>
        public int? X2
        {
            get => Entity.X2;
            set
            {
                if (Equals(Entity.X2, value)) return;
                Entity.X2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 視覺展現Y1座標
        /// </summary>
        public int? Y1
        {
            get => Entity.Y1;
            set
            {
                if (Equals(Entity.Y1, value)) return;
                Entity.Y1 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 視覺展現Y2座標
        /// </summary>

        public int? Y2
        {
            get => Entity.Y2;
            set
            {
                if (Equals(Entity.Y2, value)) return;
                Entity.Y2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 視覺展現畫方式
        /// </summary>
        public int? Shape
        {
            get => Entity.Shape;
            set
            {
                if (Equals(Entity.Shape, value)) return;
                Entity.Shape = value;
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
        /// 回答
        /// </summary>
        public ObservableSurveyAnswer SurveyAnswer
        {
            // Each read builds a new wrapper around the model's answer, which may be null, so two
            // reads never return the same object; the setter compares the underlying models
            // instead.
            get => new ObservableSurveyAnswer(Entity.SurveyAnswer);
            set
            {
                if (Equals(Entity.SurveyAnswer, value?.Entity)) return;
                // Assigning null removes the answer from the model, and this does not touch
                // IsChecked or CustomAnswer, which keep their own values.
                Entity.SurveyAnswer = value?.Entity;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 被選中的次數
        /// 答案人數
        /// </summary>
        public int AnswersOfNumber
        {
            get => Entity.AnswersOfNumber;
            set
            {
                if (Equals(Entity.AnswersOfNumber, value)) return;
                Entity.AnswersOfNumber = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 此答案佔所有答案的百分比
        /// </summary>
        public string AnswersOfPercent
        {
            // The model keeps the percentage as a number such as 12.5, and it is divided by 100
            // because the P format multiplies by 100: 12.5 becomes 0.125, shown as "12.50%" under
            // en-US, with the current culture's own digits, spacing and symbol placement
            // elsewhere.
            get => (Entity.AnswersOfPercent / 100).ToString("P", Thread.CurrentThread.CurrentCulture);
            set
            {
                // The check compares formatted text, so writing back exactly what the getter
                // returned changes nothing; a stored 12.3456 reads as "12.35%", and writing
                // "12.35%" leaves 12.3456 stored.
                if (Equals((Entity.AnswersOfPercent / 100).ToString("P", Thread.CurrentThread.CurrentCulture), value)) return;
                // decimal.Parse uses the current culture and throws on null or on text it cannot
                // read; the culture's percent symbol is removed first so the getter's text parses.
                var culture = Thread.CurrentThread.CurrentCulture;
                Entity.AnswersOfPercent = decimal.Parse(value?.Replace(culture.NumberFormat.PercentSymbol, string.Empty).Trim(), NumberStyles.Number, culture);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 此選項是否已被選中作為答案
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // No equality check: every assignment notifies, even when the value is unchanged.
                _isChecked = value;
                // Unchecking clears the custom answer; that nested setter sets IsChecked to false
                // again, which stops there because CustomAnswer is by then null, so one uncheck
                // raises IsChecked, CustomAnswer and IsChecked in that order.
                if (!value && !string.IsNullOrEmpty(CustomAnswer))
                    CustomAnswer = null;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 自填答案
        /// </summary>
        public string CustomAnswer
        {
            get => _customAnswer;
            set
            {
                // The field is stored before IsChecked is set so that the nested call sees the new
                // text: "abc" checks the option, while null or "" unchecks it without recursing,
                // since the answer is already empty.
                _customAnswer = value;
                IsChecked = !string.IsNullOrEmpty(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selection state is held apart from the model; only the constructor reads it from
        /// Entity.SurveyAnswer.
        /// </summary>
        private bool _isChecked;
        private string _customAnswer;
    }
}
