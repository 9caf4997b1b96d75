/*
 * Immutable message shape that Newtonsoft.Json builds through its constructor, holding a type
 * code, a target name and nullable string arguments.
 */
using Newtonsoft.Json;

namespace Apollo.Model
{
    public struct SignalRResponse
    {
        public long Type { get; }
        public string Target { get; }
        public string? [] Arguments { get; }

        [JsonConstructor]
        public SignalRResponse(int type, string target, string?[]arguments)
        {
            Type = type;
            Target = target;
            Arguments = arguments;
        }
    }
}
