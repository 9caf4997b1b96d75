/*
 * Ordered entry with a constant key, a key name and a string value; Order is an int.
 */
#nullable disable

#pragma warning disable IDE1006

namespace Models;

public class MasterPassItem
{
    public string KeyConstant { get; set; }

    public string Value { get; set; }

    public int Order { get; set; }

    public string KeyName { get; set; }
}
