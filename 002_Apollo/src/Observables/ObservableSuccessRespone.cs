/*
 * Wraps a SuccessResponse entity for data binding, exposing its Message and notifying only when a
 * differing string is set.
 */
using Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables
{
    /// <summary>
    /// ObservableClass for SuccessRespone
    /// </summary>
    public class ObservableSuccessRespone : Observable<SuccessResponse>
    {
        public ObservableSuccessRespone(SuccessResponse entity) : base(entity)
        {
        }

        public string Message
        {
            get { return Entity.Message; }
            set
            {
                if (object.Equals(Entity.Message, value)) return;
                Entity.Message = value;
                OnPropertyChanged();
            }
        }
    }
}
