/*
 * Wraps a GameVariable entity so that its Id, owning GameId, name, description, type and default
 * value can be bound and edited. Getters read the wrapped Entity directly. Each setter returns
 * early when object.Equals reports the value unchanged; otherwise it writes the entity first and
 * then calls OnPropertyChanged with the property name, so handlers see the new value.
 */
using Models;
using Apollo.Properties;
using System;

namespace Apollo.Observables
{
    public class ObservableGameVariable : Observable<GameVariable>
    {
        public ObservableGameVariable(GameVariable entity)
            : base(entity)
        {
        }

        public int Id
        {
            get { return Entity.Id; }
            set
            {
                // Id changes are stored and announced like any other field, and nothing here
                // blocks editing it.
                if (Equals(Entity.Id, value))
                    return;

                Entity.Id = value;

                OnPropertyChanged("Id");
            }
        }
        public int GameId
        {
            get { return Entity.GameId; }
            set
            {
                if (Equals(Entity.GameId, value))
                    return;

                Entity.GameId = value;

                OnPropertyChanged("GameId");
            }
        }
        public string Name
        {
            get { return Entity.Name; }
            set
            {
                if (Equals(Entity.Name, value))
                    return;

                Entity.Name = value;

                OnPropertyChanged("Name");
            }
        }
        public string Description
        {
            get { return Entity.Description; }
            set
            {
                if (Equals(Entity.Description, value))
                    return;

                Entity.Description = value;

                OnPropertyChanged("Description");
            }
        }
        public int Type
        {
            get { return Entity.Type; }
            set
            {
                // Type is a bare int, and DefaultValue is a string that this wrapper neither
                // parses nor checks against Type, so any text is kept whatever the type.
                if (Equals(Entity.Type, value))
                    return;

                Entity.Type = value;

                OnPropertyChanged("Type");
            }
        }
        public string DefaultValue
        {
            get { return Entity.DefaultValue; }
            set
            {
                if (Equals(Entity.DefaultValue, value))
                    return;

                Entity.DefaultValue = value;

                OnPropertyChanged("DefaultValue");
            }
        }
    }
}
