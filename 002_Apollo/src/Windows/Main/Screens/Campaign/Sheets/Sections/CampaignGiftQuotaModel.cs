/*
 * Pairs one gift, wrapped in an ObservableGift when built, with a caller-supplied map from each
 * date to that day's collection of quota gifts.
 */
using System;  
using System.Collections.Generic;  
using System.Collections.ObjectModel;  
using Apollo.Observables;  
using Models;  

namespace Apollo.Windows.Main.Screens.Campaign.Sheets.Sections  
{  
    public class CampaignGiftQuotaModel  
    {  
        public CampaignGiftQuotaModel(Gift gift, Dictionary<DateTime, ObservableCollection<ObservableQuotaGift>> daysAndQuotas)  
        {  
            Gift = new ObservableGift(gift);  
            // The dictionary is kept by reference, so later changes the caller makes to it also
            // show through this property.
            DaysAndQuotas = daysAndQuotas;  
        }  
        public ObservableGift Gift { get; set; }  
        public Dictionary<DateTime, ObservableCollection<ObservableQuotaGift>> DaysAndQuotas { get; set; }  
    }  
}
