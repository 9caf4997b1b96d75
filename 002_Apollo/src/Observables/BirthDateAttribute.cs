using System;
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables
{
    /// <summary>
    /// A date that can have happened already: from 1900 up to today. No date is valid too.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class BirthDateAttribute : ValidationAttribute
    {
        public BirthDateAttribute() : base("IsNotValid")
        {
        }

        public override bool IsValid(object value) => !(value is DateTime date) || date.Year >= 1900 && date.Date <= DateTime.Today;
    }
}
