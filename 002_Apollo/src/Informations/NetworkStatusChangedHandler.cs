/*
 * A delegate for events that report a network status change with its arguments.
 */
namespace Apollo.Informations
{
    public delegate void NetworkStatusChangedHandler(object sender, NetworkStatusChangedArgs e);
}
