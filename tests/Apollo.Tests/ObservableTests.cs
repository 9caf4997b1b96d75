/*
 * Tests the change tracking and rule checking of the observable wrappers, using ObservableTag and
 * ObservableGift over plain model objects. Each test sets properties on the wrapper and then reads
 * IsChanged, ChangedProperties, GetOriginalValue, HasErrors, ErrorFieldNames and GetErrors to see
 * how the wrapper reacted.
 */
using System;
using System.Linq;
using Apollo.Observables;
using Xunit;

namespace Apollo.Tests
{
    public class ObservableTests
    {
        [Fact]
        public void AnEditIsTrackedUntilItIsUndoneRevertedOrAccepted()
        {
            var tag = new ObservableTag(new Models.Tag { Id = Guid.NewGuid(), Name = "Gold", Color = 1 });

            tag.Name = "Silver";
            Assert.True(tag.IsChanged);
            Assert.Equal(new[] { "Name" }, tag.ChangedProperties.ToArray());
            Assert.Equal("Gold", tag.GetOriginalValue("Name"));

            // Setting the value back to the original clears IsChanged, so the tracking compares
            // against the original value and does not just record that a set happened.
            tag.Name = "Gold";
            Assert.False(tag.IsChanged);

            tag.Color = 2;
            tag.RevertChanges();
            // RevertChanges writes the original value back into the wrapped entity as well, so
            // Entity.Color is 1 again.
            Assert.Equal((1, false), (tag.Entity.Color, tag.IsChanged));

            tag.Color = 3;
            tag.AcceptChanges();
            Assert.False(tag.IsChanged);
            // AcceptChanges makes the current values the new originals, so the original Color is
            // now 3.
            Assert.Equal(3, tag.GetOriginalValue("Color"));
        }

        [Fact]
        public void AnnotatedRulesAreCheckedAsValuesChange()
        {
            var tag = new ObservableTag(new Models.Tag { Name = "Gold" });

            // Fifty-one characters breaks the length rule on Name, and the error is listed under
            // that property name.
            tag.Name = new string('x', 51);
            Assert.True(tag.HasErrors);
            Assert.Contains("Name", tag.ErrorFieldNames);
            Assert.NotEmpty(tag.GetErrors("Name").Cast<object>());

            // An empty name still has errors, now from the required rule rather than from the
            // length rule.
            tag.Name = "";
            Assert.True(tag.HasErrors);

            tag.Name = "Silver";
            Assert.False(tag.HasErrors);
            // With no errors left, GetErrors returns null for the property rather than an empty
            // list.
            Assert.Null(tag.GetErrors("Name"));
        }

        [Fact]
        public void AFreshWrapperOfAnEntityMissingARequiredFieldHasErrors()
        {
            // Rules are checked when the wrapper is built, not only when a property is set.
            var tag = new ObservableTag(new Models.Tag { Name = "" });

            Assert.True(tag.HasErrors);
            Assert.Contains("Name", tag.ErrorFieldNames);
        }

        [Fact]
        public void AGiftMarketPriceRuleFollowsTheNewValues()
        {
            var gift = new ObservableGift(new Models.Gift { Type = (int)Models.GiftType.Troy, TroyGainType = (int)Models.GiftTroyGainType.MarketPrice });
            Assert.Contains("MarketPrice", gift.ErrorFieldNames);

            gift.MarketPrice = 5;
            Assert.DoesNotContain("MarketPrice", gift.ErrorFieldNames);

            // The MarketPrice rule depends on Type as well: a zero price is an error for a Troy
            // gift with MarketPrice gain, and changing Type to Standard clears that error without
            // touching MarketPrice.
            gift.MarketPrice = 0;
            Assert.Contains("MarketPrice", gift.ErrorFieldNames);
            gift.Type = (int)Models.GiftType.Standard;
            Assert.DoesNotContain("MarketPrice", gift.ErrorFieldNames);
        }
    }
}
