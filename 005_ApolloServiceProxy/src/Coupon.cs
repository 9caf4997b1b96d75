using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Coupon queries and actions keyed by member phone.
    /// </summary>
    public static class Coupon
    {
        /// <summary>
        /// Gets currently active coupons by mobilePhone and campaignId
        /// </summary>
        /// <param name="mobilePhone">Member mobile phone</param>
        /// <param name="campaignId">Campaign Id</param>
        /// <returns>List of Coupons</returns>
        public static  async Task<ApiResult<IEnumerable<Models.Coupon>>> GetActiveList(string mobilePhone, int campaignId)
        {
            // Active and revoked lists share one route and differ only in isActive. This one fixes
            // the value to true.
            return  await HttpBase.Get<IEnumerable<Models.Coupon>>($"coupon/{mobilePhone}/?campaignId={campaignId}" + "&isActive=true");
        }
        /// <summary>
        /// Gets coupons given by admin based on filter conditions
        /// </summary>
        /// <returns>List of given coupons</returns>
        public static async Task<ApiResult<IEnumerable<Models.Coupon>>> GetGivenCoupons(int? campaignId = null, int? giftId = null, string mobilePhone = null, bool? isActive = null,bool? isApproved=null, string approvedBy = null, string createdBy = null, string revokedBy = null, DateTime? createdDateTimeStart = null, DateTime? createdDateTimeEnd = null, DateTime? approvedDateTimeStart = null, DateTime? approvedDateTimeEnd = null)
        {
            // Every filter is always sent. A null value becomes an empty parameter, which leaves
            // that filter out on the server side.
            return await HttpBase.Get<IEnumerable<Models.Coupon>>("coupon/given/?"
                                                       + $"campaignId={campaignId}&"
                                                       + $"giftId={giftId}&"
                                                       + "mobilePhone=" + mobilePhone + "&"
                                                       +$"isActive={isActive}&"
                                                       +$"isApproved={isApproved}&"                                                       
                                                       + "approvedBy=" + approvedBy + "&"
                                                       + "createdBy=" + createdBy + "&"
                                                       + "revokedBy=" + revokedBy + "&"
                                                       + $"createdDateTimeStart={createdDateTimeStart.ToUrlString()}&"
                                                       + $"createdDateTimeEnd={createdDateTimeEnd.ToUrlString()}&"
                                                       + $"approvedDateTimeStart={approvedDateTimeStart.ToUrlString()}&"
                                                       + $"approvedDateTimeEnd={approvedDateTimeEnd.ToUrlString()}");
        }

        /// <summary>
        /// Gets revoked Coupons for member
        /// </summary>
        /// <param name="mobilePhone">Member's mobile phone</param>
        /// <param name="campaignId">campaign id</param>
        /// <returns>List of revoked coupons</returns>
        public static async Task<ApiResult<IEnumerable<Models.RevokedCoupon>>> GetRevokedList(string mobilePhone, int campaignId)
        {
            // Same route as the active list with isActive=false, read into the revoked coupon
            // model.
            return await HttpBase.Get<IEnumerable<Models.RevokedCoupon>>($"coupon/{mobilePhone}/?campaignId={campaignId}" + "&isActive=false");
        }
        /// <summary>
        /// Gets coupon by gift id and coupon number
        /// </summary>
        /// <param name="couponNumber">Coupon number</param>
        /// <param name="giftId">Gift Id</param>
        /// <returns>Coupon class object</returns>
        public static async Task<ApiResult<Models.Coupon>> GetByGiftId(int couponNumber, int giftId)
        {
            // The coupon number goes in the path and the gift id in the query string.
            return  await HttpBase.Get<Models.Coupon>($"coupon/{couponNumber}/?giftId={giftId}");
        }
        /// <summary>
        /// Gives Gift to said member
        /// </summary>
        /// <param name="giftId">Gift Id</param>
        /// <param name="mobilePhone">Member's mobile phone</param>
        /// <returns>Coupon class object</returns>
        public static async Task<ApiResult<Models.Coupon>> GiveGift(int giftId, string mobilePhone)
        {
            // This goes through the member route, not "coupon". The empty coupon object is only a
            // request body.
            return await HttpBase.Post<Models.Coupon>($"member/{mobilePhone}/action/givecoupon/{giftId}", new Models.Coupon()); 
        }
        
        /// <summary>
        /// Updates Coupon's properties like campaign describition, etc.
        /// </summary>
        /// <param name="coupon">Coupon class object containing the values that user wants to update</param>
        public static async Task<ApiResult<bool>> Update(Models.Coupon coupon)
        {
            // A full replace. The coupon's identity is inside the model.
            var putRaw = await HttpBase.PutRaw("coupon", coupon);
            return new ApiResult<bool>(putRaw.IsSuccessStatusCode,putRaw.StatusCode,putRaw.IsSuccessStatusCode);
        }

        /// <summary>
        /// Revokes every active coupon member has. Even if campaign id specified only returns active coupons of the specified campaign. Otherwise returns every active coupons regardless of campaigns.
        /// </summary>
        /// <param name="mobilePhone">Member's mobile phone</param>
        /// <param name="campaignId">Campaign ID, if specified will only return coupons of the specified campaign</param>
        /// <param name="description">Reason why you want to revoke</param>
        /// <returns>List of coupons that is revoked</returns>
        public static async Task<ApiResult<List<Models.Coupon>>> Withdraw(string mobilePhone, int campaignId, string description)
        {
            // The description is placed encoded in the query string. The empty list is only a
            // body, and the server answers with the revoked coupons.
            return await HttpBase.Post<List<Models.Coupon>>($"member/{mobilePhone}/action/CouponWithdraw?campaignId={campaignId}&description={description.ToUrlString()}",
                new List<Models.Coupon>());
        }
    }
}
