/*
 * Turns a coupon's data from the coupon-data service into a printable CouponPrintObject, wraps it
 * in a CouponLayout, and then prints it on the configured coupon printer or shows it as a preview
 * inside an alert. CouponPrint and CouponPreview both fetch the data by campaign id and coupon
 * number, call CouponPrintObject to build the title and the ordered label/value fields, and pick a
 * layout constructor by whether a coupon visual id is present. Custom gift field values pass
 * through a chain of replacers that expand bracketed date tokens against the coupon's created and
 * expiry dates. The two test builders and SendTestOutputToPrinter supply fixed content for
 * checking a printer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Apollo.Observables;
using Apollo.PrintLayouts;
using ApolloServiceProxy;
using LocalizationService;
using Microsoft.Win32;
using Models;
using MaterialBox = Apollo.User_Controls.MaterialBox;

namespace Apollo.Helpers
{
    /// <summary>
    /// All members are static and keep no state, so each call fetches or builds its content anew.
    /// </summary>
    public static class CouponPrintHelper
    {
        #region Custom Title Coupon Handler

        /// <summary>
        /// Fetches the coupon's data, builds and shows its layout, and sends it to the printer when
        /// the campaign point's flags allow it. isRevoke selects the revoke printing rule and is
        /// also written to the content's IsVisible. Coupon, member and campaign must be non-null,
        /// because each is dereferenced here or in CouponPrintObject without a check.
        /// </summary>
        public static async Task CouponPrint(ObservableCoupon coupon, ObservableMember member, ObservableCampaignPoint selectedCampaignPoint, ObservableCampaign campaign, bool isRevoke = false)
        {
            // The lookup key is the pair of campaign id and coupon number. A non-success status
            // skips everything below and ends in the generic printing-error alert.
            var couponDataResult = await ApolloServiceProxy.CouponData.Get(coupon.CampaignId, coupon.CouponNumber);

            if (couponDataResult.IsSuccessStatusCode)
            {
                var observableCouponData = new ObservableCouponData(couponDataResult.Result);
                var content              = CouponPrintObject(member, observableCouponData, selectedCampaignPoint, campaign);
                // Normal prints leave IsVisible false, and so do previews. Only a revoke print
                // sets it true.
                content.IsVisible = isRevoke;

                // When a CouponVisualId is present, the visual's bytes are downloaded and passed
                // to the layout. Without one, the layout is built from the content alone.
                var couponLayout = observableCouponData.CouponVisualId == null
                                       ? new CouponLayout(content)
                                       : new CouponLayout(content, await ApolloServiceProxy.Content.GetBytes(observableCouponData.CouponVisualId.Value));

                try
                {
                    // The layout is shown before its BorderW visual goes to the printer. It is
                    // closed in finally, whether printing succeeds or throws.
                    couponLayout.Show();

                    // A normal print goes out unless WillCouponNotBePrinted is set. A revoke print
                    // goes out only when RevokeTheCouponIsPrinted is set. With a null campaign
                    // point nothing is printed, but the layout is still shown and closed.
                    if (selectedCampaignPoint != null) //normal kampanya puanları
                        if (!isRevoke && !selectedCampaignPoint.WillCouponNotBePrinted ||
                            isRevoke && selectedCampaignPoint.RevokeTheCouponIsPrinted)
                            SendOutputToPrinter(couponLayout.BorderW);
                }
                catch (Exception exception)
                {
                    // The context sent with the exception holds the user token, coupon, member and
                    // campaign point as JSON, plus the revoke flag and the active screen's name.
                    var validInfos = new Dictionary<string, dynamic>
                                     {
                                         {"CurrentUserTokenInfo", JsonHelper.ToJson(State.CurrentUserTokenInfo)},
                                         {"Coupon", JsonHelper.ToJson(coupon)},
                                         {"IsRevoke", isRevoke},
                                         {"ApolloMember", JsonHelper.ToJson(member)},
                                         {"SelectedCampaignPoint", JsonHelper.ToJson(selectedCampaignPoint)},
                                         {"ActiveScreen", NavigationManager.GetActiveScreen().ScreenName}
                                     };
                    RavenClientProxy.Sentry.CaptureExceptionAsync(exception, validInfos, State.CurrentMallInfo.Code);

                    // The positive action runs CouponPrint again from the start, so the coupon
                    // data is fetched again and a new layout is built. The negative action does
                    // nothing.
                    Windows.Main.AlertManager.ShowAlert(code: 0, headerText: Globalization.Translate("Error"),
                                                        details: (Globalization.Translate("PrintingError") ??
                                                               ""),
                                                        negativeActionName: Globalization.Translate("Cancel"),
                                                        positiveActionName: Globalization.Translate("TryReprinting"),
                                                        negativeAction: x => { },
                                                        positiveAction: async x =>
                                                        {
                                                            // A reprint repeats the same kind of print, because
                                                            // isRevoke is passed on.
                                                            await CouponPrint(coupon, member, selectedCampaignPoint,
                                                                              campaign, isRevoke);
                                                        });
                }
                finally
                {
                    couponLayout.Close();
                }

                // Returning here keeps the failure alert below for a failed data fetch only.
                return;
            }

            // Reached only when the coupon-data request did not succeed.
            Windows.Main.AlertManager.ShowAlert(102,
                                                headerText: Globalization.Translate("Error"),
                                                details: Globalization.Translate("PrintingError") + " " +
                                                          Globalization.Translate("TryAgainLater"),
                                                actionName: Globalization.Translate("Ok"),
                                                action: x => { });
        }

        /// <summary>
        /// Builds the same content as CouponPrint, with IsVisible false. Instead of printing, it
        /// displays the layout's Content inside alert 103. The layout itself is never shown or
        /// closed here.
        /// </summary>
        public static async Task CouponPreview(ObservableCoupon coupon, ObservableMember member, ObservableCampaignPoint selectedCampaignPoint, ObservableCampaign campaign)
        {
            var couponDataResult = await ApolloServiceProxy.CouponData.Get(coupon.CampaignId, coupon.CouponNumber);

            if (couponDataResult.IsSuccessStatusCode)
            {
                var observableCouponData = new ObservableCouponData(couponDataResult.Result);
                var content              = CouponPrintObject(member, observableCouponData, selectedCampaignPoint, campaign);
                content.IsVisible = false;

                var couponLayout = observableCouponData.CouponVisualId == null
                                       ? new CouponLayout(content)
                                       : new CouponLayout(content, await ApolloServiceProxy.Content.GetBytes(observableCouponData.CouponVisualId.Value));

                Windows.Main.AlertManager.ShowAlert(103,
                                                    headerText: Globalization.Translate("PreviewCoupon"),
                                                    details: couponLayout.Content,
                                                    actionName: Globalization.Translate("Close"), action: x => { });
            }
            else
            {
                Windows.Main.AlertManager.ShowAlert(102,
                                                    headerText: Globalization.Translate("Error"),
                                                    details: Globalization.Translate("PrintingError") + " " +
                                                              Globalization.Translate("TryAgainLater"),
                                                    actionName: Globalization.Translate("Ok"),
                                                    action: x => { });
            }
        }

        /// <summary>
        /// Maps coupon data, member and campaign into the title, serial number, point figures and
        /// an ordered list of translated label/value fields. Non-lottery order: full name, serial
        /// number, optional phone and card number, gift name, then the custom fields. Lottery
        /// order: full name, lottery number, campaign name, optional phone and card number,
        /// optional birth date, address, then the custom fields.
        /// </summary>
        public static CouponPrintObject
            CouponPrintObject(ObservableMember member, ObservableCouponData couponData,
                              ObservableCampaignPoint campaignPoint, ObservableCampaign campaign)
        {
            // A custom serial number takes precedence. Otherwise Lottery.FormatLotteryNumber
            // builds it from the coupon number and the coupon count.
            var serialNumber =
                couponData.CustomSerialNumber ??
                Lottery.FormatLotteryNumber(couponData.CouponNumber, couponData.CouponCount);
            // PreviousPoint is the balance before this coupon: with 50 points used and 150
            // remaining it is 200. The title falls back to the gift name when the coupon header is
            // blank, and lottery coupons replace it further down.
            var content = new CouponPrintObject
                          {
                              Details = couponData.Terms,
                              Number = serialNumber,
                              FooterImageURI = couponData.FooterImageURI,
                              CouponVisualId = couponData.CouponVisualId,
                              ShowPointDetailsWhenPrinting = campaignPoint?.ShowPointDetailsWhenPrinting ?? false,
                              PreviousPoint = couponData.RemainingPoints + couponData.Points,
                              UsedPoint = couponData.Points,
                              RemainingPoint = couponData.RemainingPoints,
                              Title = string.IsNullOrWhiteSpace(couponData.CouponHeader)
                                          ? couponData.GiftName
                                          : couponData.CouponHeader
                          };
            
            #region Dynamic Title

            // Each label starts as a translation key named after a CouponDynamicTitleKeys member.
            // The campaign's own key replaces it when that key is not blank. Every label goes
            // through Globalization.Translate when the fields are built.
            var giftNameTitle                      = CouponDynamicTitleKeys.GiftName.ToString();
            // A coupon count above one switches the default key to the plural LotteryNumbers. A
            // campaign override wins in either case.
            var lotteryNumberTitle = couponData.CouponCount > 1 ? "LotteryNumbers" : CouponDynamicTitleKeys.LotteryNumber.ToString();
            var serialNumberTitle = CouponDynamicTitleKeys.SerialNumber.ToString();
            var addressTitle = CouponDynamicTitleKeys.Address.ToString();
            var cardNumberTitle                    = CouponDynamicTitleKeys.CardNumber.ToString();

            if (!string.IsNullOrWhiteSpace(campaign.CouponTitleKeyForGiftName))
                giftNameTitle = campaign.CouponTitleKeyForGiftName;

            if (!string.IsNullOrWhiteSpace(campaign.CouponTitleKeyForLotteryNumber))
                lotteryNumberTitle = campaign.CouponTitleKeyForLotteryNumber;

            if (!string.IsNullOrWhiteSpace(campaign.CouponTitleKeyForSerialNumber))
                serialNumberTitle = campaign.CouponTitleKeyForSerialNumber;

            if (!string.IsNullOrWhiteSpace(campaign.CouponTitleKeyForAddress))
                addressTitle = campaign.CouponTitleKeyForAddress;

            if (!string.IsNullOrWhiteSpace(campaign.CouponTitleKeyForCardNumber))
                cardNumberTitle = campaign.CouponTitleKeyForCardNumber;

            #endregion

            // Fixed translation keys for labels that the campaign cannot override.
            var  fullName     = "FullName";
            var  campaignName = "CampaignName";
            var  phone        = "MobilePhone";
            var  birthDate    = "BirthDate";
            
            // Default list for non-lottery coupons. A lottery coupon discards it and starts a new
            // list.
            List<KeyValuePair<string, string>> fields = new()
                                                        {
                                                            new(Globalization.Translate(fullName),
                                                                $"{member.Name} {member.Surname}"),
                                                            new(Globalization.Translate(serialNumberTitle),
                                                                serialNumber)
                                                        };

            if (couponData.Type == CampaignType.Lottery)
            {
                // Count and header are joined with one space: a count of 3 and a header H give "3
                // H". A blank header leaves the count followed by a trailing space.
                content.Title =
                    string
                        .Format("{0} {1}", couponData.CouponCount, couponData.CouponHeader); //piyangoda ilk satıra sipariş miktarı ve ödülün adı gelir.

                // The lottery list puts the same serial number under the lottery-number label and
                // adds the campaign name.
                fields = new List<KeyValuePair<string, string>>
                         {
                             new(Globalization.Translate(fullName),
                                 $"{member.Name} {member.Surname}"),
                             new(Globalization.Translate(lotteryNumberTitle),
                                 serialNumber),
                             new(Globalization.Translate(campaignName), couponData.CampaignName)
                         };
            }

            // The phone field is added whenever the flag is set, even if the member has no phone
            // number.
            if (couponData.ShowPhoneNumberOnCoupon)
                fields.Add(new KeyValuePair<string, string>(Globalization.Translate(phone), member.MobilePhone));

            // The card number is added only when the flag is set and the number is non-null.
            if (couponData.ShowCardNumberOnCoupon && member.CardNumber != null)
                fields.Add(new KeyValuePair<string, string>(Globalization.Translate(cardNumberTitle),
                                                            member.CardNumber));

            if (couponData.Type == CampaignType.Lottery)
            {
                // The birth date uses the current culture's month name. A member without a birth
                // date still gets the label, with a null value.
                if (couponData.ShowBirthdateOnCoupon)
                    fields.Add(new KeyValuePair<string, string>(Globalization.Translate(birthDate),
                                                                member
                                                                    .BirthDate?.ToString(
                                                                       "dd MMMM yyyy",
                                                                       CultureInfo
                                                                          .CurrentCulture)));
                // The value is the address text, a line break, then district, county and city
                // joined by " / " with empty parts dropped. For district D, an empty county and
                // city C, the second line is "D / C".
                fields.Add(new KeyValuePair<string, string>(Globalization.Translate(addressTitle),
                                                            member.Address + Environment.NewLine +
                                                            string.Join(" / ",
                                                                        new[]
                                                                        {
                                                                            member.DistrictName, member.CountyName,
                                                                            member.CityName
                                                                        }.Where(x => !string.IsNullOrEmpty(x)))));
            }
            else
            {
                // Non-lottery coupons end their fixed fields with the gift name.
                fields.Add(new KeyValuePair<string, string>(Globalization.Translate(giftNameTitle),
                                                            couponData.GiftName));
            }

            // A custom field appears only when both its title and its value are non-empty. The
            // title is used as is, not translated, and the value has its bracketed date tokens
            // expanded.
            if (!string.IsNullOrEmpty(couponData.GiftCustomField1Title) &&
                !string.IsNullOrEmpty(couponData.GiftCustomField1Value))
                fields.Add(new KeyValuePair<string, string>(couponData.GiftCustomField1Title,
                                                            ReplaceCustomFieldExpressions(
                                                                couponData.GiftCustomField1Value, couponData)));

            if (!string.IsNullOrEmpty(couponData.GiftCustomField2Title) &&
                !string.IsNullOrEmpty(couponData.GiftCustomField2Value))
                fields.Add(new KeyValuePair<string, string>(couponData.GiftCustomField2Title,
                                                            ReplaceCustomFieldExpressions(
                                                                couponData.GiftCustomField2Value, couponData)));

            content.Fields = fields.ToArray();

            return content;
        }

        /// <summary>
        /// Fixed sample content with a placeholder serial number and three translated fields, for
        /// checking coupon printing without any coupon data.
        /// </summary>
        public static CouponPrintObject CouponPrintTestObject()
        {
            var serialNumber = "-";
            var content = new CouponPrintObject
                          {
                              Number = serialNumber,
                              Title = "TEST",
                          };
            
            var giftNameTitle = CouponDynamicTitleKeys.GiftName.ToString();
            var serialNumberTitle = CouponDynamicTitleKeys.SerialNumber.ToString();
            
            var fullName = "FullName";
            List<KeyValuePair<string, string>> fields = new()
                                                        {
                                                            new(Globalization.Translate(fullName),
                                                                $"TEST OUTPUT"),
                                                            new(Globalization.Translate(serialNumberTitle),
                                                                serialNumber),
                                                            new KeyValuePair<string, string>(
                                                                Globalization.Translate(giftNameTitle), "TEST")
                                                        };

            content.Fields = fields.ToArray();
            return content;
        }

        /// <summary>
        /// Fixed content with a single translated card-number field, for a card printer test.
        /// </summary>
        public static CouponPrintObject CardPrintTestObject()
        {
            var content = new CouponPrintObject()
                          {
                              Title  = "TEST CARD PRİNT"
                          };

            var cardNumber = "CardNumber";
            List<KeyValuePair<string, string>> fields = new()
                                                        {
                                                            new KeyValuePair<string, string>(
                                                                Globalization.Translate(cardNumber),
                                                                $"SUCCESFUL TEST OUTPUT")
                                                        };

            content.Fields = fields.ToArray();
            return content;
        }

        /// <summary>
        /// Prints the visual in landscape to the printer named by
        /// RegistryHelper.DefaultCouponPrinter.
        /// </summary>
        public static void SendOutputToPrinter(System.Windows.Media.Visual printLayout)
        {
            PrinterHelper.SendPrinter(printLayout, RegistryHelper.DefaultCouponPrinter,
                                      System.Printing.PageOrientation.Landscape);
        }

        /// <summary>
        /// Works like SendOutputToPrinter but prints to the named printer, so a test print can
        /// target a printer other than the configured one.
        /// </summary>
        public static void SendTestOutputToPrinter(System.Windows.Media.Visual printLayout, string printerName)
        {
            PrinterHelper.SendPrinter(printLayout, printerName, System.Printing.PageOrientation.Landscape);
        }

        /// <summary>
        /// Null becomes empty. The value then passes through the Today replacer and then the expiry
        /// replacer, each receiving the previous one's output.
        /// </summary>
        private static string ReplaceCustomFieldExpressions(string val, ObservableCouponData couponData)
        {
            val = val ?? "";

            return new Func<string, ObservableCouponData, string>[]
                   {
                       TodayExpressionReplacer,
                       ExpirationExpressionReplacer,
                   }.Aggregate(val,
                               (current, replacer) =>
                                   replacer(current, couponData));
        }

        /// <summary>
        /// Expands the tokens Today, Bugün and Bugun against the coupon's created date, in short
        /// date format.
        /// </summary>
        private static string TodayExpressionReplacer(string val, ObservableCouponData couponData)
        {
            var todayVariables = new[] {"Today", "Bugün", "Bugun"};

            foreach (var todayVariable in todayVariables)
            {
                // The plain form must match case exactly, while the offset form below is matched
                // ignoring case.
                val = val.Replace($"[{todayVariable}]", couponData.CreatedDateTime.ToShortDateString());

                // Only the first offset token of each spelling is expanded, because this is a
                // single check rather than a loop.
                if (val.IndexOf($"[{todayVariable}+", StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    var start  = val.IndexOf($"[{todayVariable}+", StringComparison.InvariantCultureIgnoreCase);
                    var end    = val.IndexOf("]", start, StringComparison.InvariantCultureIgnoreCase);
                    var length = end - start;
                    // All digits between the opening bracket and the closing bracket are read as
                    // one number. For "[Today+30]" the digits 3 and 0 fold as 3*10+0 = 30, and the
                    // token becomes the created date plus 30 days. The token needs at least one
                    // digit and a closing bracket, because Aggregate has no seed and throws on an
                    // empty sequence.
                    var dayOffset = val.Skip(start)
                                  .Take(length)
                                  .Where(char.IsNumber)
                                  .Select(c => int.Parse(c.ToString()))
                                  .Aggregate((x, y) => (x * 10) + y);

                    // The text before the token, the computed date and the text after the closing
                    // bracket are joined, so the brackets themselves are dropped.
                    val = val.Substring(0, start) +
                          couponData.CreatedDateTime.AddDays(dayOffset).ToShortDateString() +
                          val.Substring(end + 1, val.Length - end - 1);
                }
            }

            return val;
        }

        /// <summary>
        /// Replaces the bracketed EXPIREDAY, ED and SKT tokens with the expiry date. With no expiry
        /// date the tokens are removed, since string.Replace with a null replacement deletes each
        /// match.
        /// </summary>
        private static string ExpirationExpressionReplacer(string val, ObservableCouponData couponData)
        {
            var expirationVariables = new[] {"EXPIREDAY", "ED", "SKT"};

            foreach (var expirationVariable in expirationVariables)
                val = val.Replace($"[{expirationVariable}]", couponData.ExpiryDate?.ToShortDateString());

            return val;
        }

        #endregion
    }
}
