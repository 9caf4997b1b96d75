/*
 * Wraps a MallGameArgument entity so that bindings see its changes. Each property reads straight
 * from the wrapped Entity. Each setter writes through to it and then raises a change notification,
 * and does neither when the new value equals the stored one.
 */
using Models;

namespace Apollo.Observables
{
    public class ObservableMallGameArgument : Observable<MallGameArgument>
    {
        public ObservableMallGameArgument(MallGameArgument entity) : base(entity)
        {

        }

        public int Id
        {
            get { return Entity.Id; }
            // Assigning the current Id returns before OnPropertyChanged, so listeners are told
            // only of real changes.
            set { if (Equals(Entity.Id, value)) return; Entity.Id = value; OnPropertyChanged(nameof(Id)); }
        }

        public int MallGameId
        {
            get { return Entity.MallGameId; }
            set { if (Equals(Entity.MallGameId, value)) return; Entity.MallGameId = value; OnPropertyChanged(nameof(MallGameId)); }
        }

        public int GameVariableId
        {
            get { return Entity.GameVariableId; }
            set { if (Equals(Entity.GameVariableId, value)) return; Entity.GameVariableId = value; OnPropertyChanged(nameof(GameVariableId)); }
        }

        public string Value
        {
            get { return Entity.Value; }
            set { if (Equals(Entity.Value, value)) return; Entity.Value = value; OnPropertyChanged(nameof(Value)); }
        }
    }
}
