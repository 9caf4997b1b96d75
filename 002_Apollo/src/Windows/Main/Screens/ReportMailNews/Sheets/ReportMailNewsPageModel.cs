/*
 * Backs the report mail news editor sheet. It holds the record being edited and the model of its
 * included-malls section, and saves both through the service. New records go through OnSave, which
 * creates the record and shows alerts for conflict and bad-request replies. Existing records go
 * through OnUpdate, which sends the record and the mall list separately, each only when it has
 * changed.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.ReportMailNews.Sheets.Sections;
using LocalizationService;
using Models;
using Observable = Models.Observable;

namespace Apollo.Windows.Main.Screens.ReportMailNews.Sheets
{
    public class ReportMailNewsPageModel : Observable, ISavableModel<ObservableReportMailNews>
    {
        private ObservableReportMailNews _reportMailNews;
        public ObservableReportMailNews ReportMailNews
        {
            get => _reportMailNews;
            set
            {
                _reportMailNews = value;
                OnPropertyChanged();
            }
        }

        private ReportMailNewsIncludedMallsSectionModel _reportMailNewsIncludedMallsSectionModel;
        public ReportMailNewsIncludedMallsSectionModel ReportMailNewsIncludedMallsSectionModel
        {
            get => _reportMailNewsIncludedMallsSectionModel;
            set
            {
                _reportMailNewsIncludedMallsSectionModel = value;
                OnPropertyChanged();
            }
        }

        public async Task<ObservableReportMailNews> OnSave()
        {
            // Creation sends only the record itself; included malls are not part of this call.
            var reportMailNewsCreateResult = await ApolloServiceProxy.ReportMailNews.Create(_reportMailNews.Entity);
            if (reportMailNewsCreateResult.StatusCode == HttpStatusCode.Conflict)
            {
                AlertManager.ShowAlert(
                    0,
                    Globalization.Translate("Error"),
                    Globalization.Translate("ThisAlreadyRegistered") ?? "",
                    Globalization.Translate("Ok"),
                    p => { });
            }
            else if (reportMailNewsCreateResult.StatusCode == HttpStatusCode.BadRequest)
            {
                AlertManager.ShowAlert(0,
                    Globalization.Translate("Warning"),
                    $"{Globalization.Translate("AnErrorOccurred")} {Globalization.Translate("TryAgainLater")}",
                    Globalization.Translate("Ok"),
                    p => { });
            }

            // On success the caller gets a new wrapper around the record the service returned. On
            // any failure, with or without an alert, it gets back the same unsaved record.
            return reportMailNewsCreateResult.IsSuccessStatusCode
                ? new ObservableReportMailNews(reportMailNewsCreateResult.Result)
                : ReportMailNews;
        }

        public async Task<bool> OnUpdate()
        {
            // isSaved turns true if either part saves. For example, a failed record update
            // followed by a successful mall save still returns true, and with nothing changed it
            // stays false.
            var isSaved = false;

            if (ReportMailNews.IsChanged)
            {
                var reportMailNewsUpdateResult = await ApolloServiceProxy.ReportMailNews.Update(_reportMailNews.Entity);
                if (reportMailNewsUpdateResult.IsSuccessStatusCode)
                {
                    isSaved = true;
                    ReportMailNews.AcceptChanges();
                }
            }

            // The section model must be set before this runs, since it is read without a null
            // check.
            if (ReportMailNewsIncludedMallsSectionModel.IsCollectionChanged)
            {
                // The whole current list of included malls is sent, not only the ones added or
                // removed. Each entry pairs this record's id with one mall code.
                var result =
                    await ApolloServiceProxy.ReportMailNewsIncludedMall.Create(ReportMailNews.Id,
                        ReportMailNewsIncludedMallsSectionModel.IncludingMalls.Select(x =>
                            new ReportMailNewsIncludedMall { ReportMailNewsId = ReportMailNews.Id, MallCode = x.Code}));

                if (result.IsSuccessStatusCode)
                {
                    isSaved = true;

                    // On success, the up-to-date lists are rebuilt as fresh ObservableMall
                    // wrappers of the current included and not-included lists, and the change flag
                    // is cleared. A repeated update with no new edits then skips this call.
                    ReportMailNewsIncludedMallsSectionModel.UpToDateIncludedMalls =
                        ReportMailNewsIncludedMallsSectionModel.IncludingMalls.Select(x =>
                            new ObservableMall(x.Entity)).ToList();
                    ReportMailNewsIncludedMallsSectionModel.UpToDateNotIncludedMalls =
                        ReportMailNewsIncludedMallsSectionModel.NotIncludingMalls.Select(x =>
                            new ObservableMall(x.Entity)).ToList();
                    
                    ReportMailNewsIncludedMallsSectionModel.IsCollectionChanged = false;
                }
            }

            return isSaved;
        }
    }
}
