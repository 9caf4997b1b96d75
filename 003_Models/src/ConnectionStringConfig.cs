/*
 * Names four connection string configurations; Apollo comes first and is the default value 0.
 */
namespace Models
{
    public enum ConnectionStringConfig
    {
        Apollo,
        Report,
        Storage,
        Audit,
    }
}
