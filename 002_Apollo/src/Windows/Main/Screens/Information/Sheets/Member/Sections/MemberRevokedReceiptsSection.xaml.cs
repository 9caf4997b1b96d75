/*
 * Code-behind for the revoked-receipts section. RefreshData is async void, so callers cannot await
 * it. It fetches the revoked receipts for the given mobile phone and stores them on the
 * MemberPageModel DataContext, and it does nothing while the mall hides the receipt section. On a
 * failed response, RevokedReceipts keeps its previous value.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Apollo.Observables;
using ApolloServiceProxy;
using Models;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public partial class MemberRevokedReceiptsSection
    {
        public MemberRevokedReceiptsSection()
        {
            InitializeComponent();
        }

        public async void RefreshData(string mobilePhone)
        {
            if (!State.CurrentMallInfo.InformationReceiptSectionIsVisible) return;

            var response = await Function.Waiter(()=> global::ApolloServiceProxy.Receipt.GetRevokedReceiptListWithMobilePhone(mobilePhone), RevokedReceiptsListView);

            if (response.IsSuccessStatusCode)
            {
                ((MemberPageModel)DataContext).RevokedReceipts = response.Result.Select(x => new ObservableRevokedReceipt(x)).ToList();
            }
        }
    }
}
