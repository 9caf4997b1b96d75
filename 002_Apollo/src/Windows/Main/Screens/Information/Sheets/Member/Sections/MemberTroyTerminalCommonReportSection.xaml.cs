/*
 * Code-behind for a member's Troy terminal report section. InitModel must run first, because it
 * builds the report model for the card number over the past seven days up to today, binds it as
 * DataContext, and both click handlers use that model. A button on a report row opens a dialog
 * prefilled from that row to add it as a POS terminal. A successful add reloads the report and
 * closes the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Apollo.Helpers;
using Apollo.User_Controls;
using Models;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public partial class MemberTroyTerminalCommonReportSection
    {
        private MemberTroyTerminalCommonReportModel _model;
        public MemberTroyTerminalCommonReportSection()
        {
            InitializeComponent();
        }

        public void InitModel(string memberTroyCardNumber)
        {
            // Only the first call takes effect; later calls keep the existing model, even with
            // another card number.
            if (_model is not null)
                return;
            
            _model = new MemberTroyTerminalCommonReportModel(memberTroyCardNumber, DateTime.Today.AddDays(-7), DateTime.Today);

            DataContext = _model;
        }

        private void OnNewPosTerminalClick(object sender, RoutedEventArgs e)
        {
            // Requires a Button with a non-null CommandParameter; the cast below then assumes a
            // TroyTerminalCommonReport and throws for any other type.
            if (sender is not Button { CommandParameter: { } parameter })
                return;

            var report = (TroyTerminalCommonReport)parameter;

            // Rows already marked as existing open no dialog.
            if (report.IsExists)
                return;
            
            // Shop name, terminal number, shop number as text and bank are copied from the row, so
            // the dialog opens prefilled.
            var troyTerminal = new TroyTerminal(0, DateTime.Now, report.ShopName, report.TerminalNumber, report.ShopNumber.ToString()) { Bank = report.Bank };
            
            // Items refer to troyTerminal properties through nameof, so renaming a property keeps
            // them in step.
            var contentItems = new[]
            {
                new CustomModelContentItem(nameof(troyTerminal.ShopNumber), CustomModelContentItemType.TextBox, maxLength: 50),
                new CustomModelContentItem(nameof(troyTerminal.TerminalNumber), CustomModelContentItemType.TextBox, maxLength: 250),
                new CustomModelContentItem(nameof(troyTerminal.Description), CustomModelContentItemType.TextBox, maxLength: 500),
                new CustomModelContentItem(nameof(troyTerminal.Bank), CustomModelContentItemType.TextBox, maxLength: 50)
            };

            var stackPanel = CustomModalContentFactory<TroyTerminal>.Create(troyTerminal, contentItems);
            AlertManager.ShowAlert(0,
                LocalizationService.Globalization.Translate("NewPosTerminal"),
                stackPanel,
                new[]
                {
                    new AlertAction(LocalizationService.Globalization.Translate("Close"), _ => { }),
                    new AlertAction(LocalizationService.Globalization.Translate("AddPosTerminal"), async p =>
                    {
                        // Both shop and terminal numbers are required; the warning path returns
                        // before p.Close, so this handler does not close the dialog.
                        if (string.IsNullOrEmpty(troyTerminal.ShopNumber) || string.IsNullOrEmpty(troyTerminal.TerminalNumber))
                        {
                            AlertManager.ShowAlert(151, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("MissingOrIncorrectData") + "\r\n" +
                                LocalizationService.Globalization.Translate("FieldValidError"), LocalizationService.Globalization.Translate("Ok"), _ => { });
                            return;
                        }

                        // The report is reloaded before the dialog closes, and only when Waiter
                        // returns true.
                        if (await Function.Waiter(async () => await _model.AddNewPosTerminal(troyTerminal), Container))
                        {
                            await _model.GetReport();
                            p.Close();
                            App.GetMainWindow().ShowSaveSuccessAnimation();
                        }
                    }, false)
                }, 500);

        }

        private async void OnGetReportClick(object sender, RoutedEventArgs e)
        {
            await Function.Waiter(() => _model.GetReport(), Container);
        }
    }
}
