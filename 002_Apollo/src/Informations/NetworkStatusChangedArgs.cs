/*
 * Event data telling whether the network is available, fixed at construction.
 */
using System;

namespace Apollo.Informations
{
    public class NetworkStatusChangedArgs : EventArgs
    {
        public bool IsAvailable { get; }
        
        public NetworkStatusChangedArgs(bool isAvailable)
        {
            IsAvailable = isAvailable;
        }
    }
}
