/*
 * Holds the filter and paging values for an access-control query and renders them as a URL query
 * string.
 */
using System.Collections.Generic;

namespace ApolloServiceProxy
{
    public class AccessControlQueryParams
    {
        public string OwnerName { get; set; }
        public string OperationName { get; set; }
        public int? AppId { get; set; }
        public string AppModule { get; set; }
        public string InterfaceName  { get; set; }
        public string PermissionName  { get; set; }
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
        public IEnumerable<int> AppIds { get; set; }

        /// <summary>
        /// Values are interpolated as they stand, so a null AppId or null string gives an empty
        /// value such as "AppId=&amp;". AppIds is not written.
        /// </summary>
        public override string ToString()
        {
            return $"?OwnerName={OwnerName}&OperationName={OperationName}&AppId={AppId}" +
                   $"&AppModule={AppModule}&InterfaceName={InterfaceName}&PermissionName={PermissionName}" +
                   $"&PageSize={PageSize}&CurrentPage={CurrentPage}";
        }
    }
}
