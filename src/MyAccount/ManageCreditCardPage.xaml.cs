/*
 * Code-behind for a page where a signed-in customer views, deletes and adds saved payment cards
 * through IPaymentBusiness. Each time the page appears it fetches the payment gateway and then
 * reloads the card list. Both gateway fields must be set by that step before delete or save can
 * run. The entry-unfocus handlers parse the typed card number and expiry into _cardNumber, _month
 * and _year. SaveNewCard_Tapped sends those parsed fields, not the raw entry text, so a new card
 * depends on those handlers having run.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ManageCreditCardPage : ContentPage
  {
    private readonly IPaymentBusiness _paymentBusiness;
    public string _username;
    public string _apiKey;
    public string _customerId;
    public string _providerId;
    internal List<CardDetailsModel> _paymentCardList;
    private string _paymentgateway;
    private string _paymentgatewayShortForm;
    /// <summary>
    /// Stays "0" and _year stays 0 until txtExpiration_Unfocused parses a valid "MM/YY" value; the
    /// save request pads a one-character month, so the default is sent as "00".
    /// </summary>
    private string _month = "0";
    private int _year;
    private string _cardNumber = "";
    public bool _saveCard;

    /// <summary>
    /// The constructor requires the CustomerName, apiKey, customerId and ProviderId keys in
    /// Application.Current.Properties, because the dictionary indexer throws on a missing key; only
    /// the background image key is optional.
    /// </summary>
    public ManageCreditCardPage(IPaymentBusiness paymentBusiness)
    {
      this._paymentBusiness = paymentBusiness;
      this._username = Application.Current.Properties["CustomerName"].ToString();
      this._apiKey = Application.Current.Properties["apiKey"].ToString();
      this._customerId = Application.Current.Properties["customerId"].ToString();
      this._providerId = Application.Current.Properties["ProviderId"].ToString();
      this.InitializeComponent();
      if (!Application.Current.Properties.ContainsKey("backgroundImageSource"))
        return;
      this.bgImage.Source = (ImageSource) Application.Current.Properties["backgroundImageSource"].ToString();
    }

    protected override async void OnAppearing()
    {
      // The gateway is fetched again on every appearance, before the list reload, so the delete
      // request's cardType and the save request's gateway reflect the latest value.
      GateWayModel gateWayModel = await this._paymentBusiness.GetPaymentGateway(this._username, this._apiKey);
      this._paymentgateway = gateWayModel.GateWay;
      this._paymentgatewayShortForm = gateWayModel.GateWayShortForm;
      this.GetSaveCardsList();
    }

    private async void GetSaveCardsList()
    {
      this.CrCardListLoader.IsRunning = true;
      this.CrCardListLoader.IsVisible = true;
      this._paymentCardList = (await this._paymentBusiness.GetCustomerCardDetails(this._username, this._apiKey, "&customerId=" + this._customerId)).ToList<CardDetailsModel>();
      this.Cardslist.ItemsSource = (IEnumerable) this._paymentCardList;
      if (this._paymentCardList.Count<CardDetailsModel>() > 0)
      {
        // The list is sized to fit every card without scrolling, at 140 units per card plus 5, so
        // 3 cards request 425.
        this.Cardslist.HeightRequest = 140 * this._paymentCardList.Count + 5;
        this.savedCardLabel.IsVisible = true;
        this.stkSavedCards.IsVisible = true;
      }
      else
      {
        this.stkSavedCards.IsVisible = false;
        this.savedCardLabel.IsVisible = false;
      }
      this.CrCardListLoader.IsRunning = false;
      this.CrCardListLoader.IsVisible = false;
    }

    private void txtCardNo_Unfocused(object sender, FocusEventArgs e)
    {
      if (string.IsNullOrEmpty(this.txtCardNo.Text))
        return;
      // All non-digits are stripped first, so "4111 1111-1111 1111" becomes 16 digits; only this
      // digit string is stored for saving.
      StringBuilder stringBuilder = new StringBuilder(Regex.Replace(this.txtCardNo.Text.ToString(), "\\D", ""));
      this._cardNumber = stringBuilder.ToString().Trim();
      // Exactly 16 digits moves focus to the expiry. Fewer than 16 shows a warning and refocuses
      // the number field. More than 16 does nothing.
      switch (stringBuilder.Length)
      {
        case 16:
          this.txtExpiration.Focus();
          break;
        default:
          if (stringBuilder.Length >= 16)
            break;
          this.DisplayAlert("Warning", "Invalid Card Number", "OK");
          this.txtCardNo.Focus();
          break;
      }
    }

    private void txtExpiration_Unfocused(object sender, FocusEventArgs e)
    {
      // Only a five-character "MM/YY" entry is examined. NumberStyles.None accepts plain digits
      // only, so any sign, space or extra part returns without changing _month or _year.
      if (!string.IsNullOrEmpty(this.txtExpiration.Text) && this.txtExpiration.Text.Trim().Length == 5)
      {
        string[] strArray = this.txtExpiration.Text.Split("/");
        if (strArray.Length != 2 || !int.TryParse(strArray[0], NumberStyles.None, CultureInfo.InvariantCulture, out int parsedMonth) || !int.TryParse(strArray[1], NumberStyles.None, CultureInfo.InvariantCulture, out int parsedYear))
          return;
        this._month = strArray[0];
        // The two-digit year is widened by the current culture's calendar; under the usual
        // Gregorian setting "03/27" gives month "03" and year 2027.
        this._year = CultureInfo.CurrentCulture.Calendar.ToFourDigitYear(parsedYear);
        if (int.Parse(this._month) > 12)
        {
          this.DisplayAlert("Warning", "Enter valid month.", "OK");
          this.txtExpiration.Focus();
        }
        // An expiry in the current year fails when its month is already past. A past year fails on
        // its own. Otherwise focus moves to the CVV.
        if (int.Parse(this._month) < DateTime.Now.Month && this._year == DateTime.Now.Year)
        {
          this.DisplayAlert("Warning", "Month is expired.", "OK");
          this.txtExpiration.Focus();
        }
        else if (this._year < DateTime.Now.Year)
        {
          this.DisplayAlert("Warning", "Enter valid year.", "OK");
          this.txtExpiration.Focus();
        }
        else
          this.txtCvv.Focus();
      }
    }

    private void TxtCardNo_TextChanged(object sender, TextChangedEventArgs e)
    {
    }

    private void TxtExpiration_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (string.IsNullOrEmpty(this.txtExpiration.Text) || this.txtExpiration.Text.Trim().Length != 5)
        return;
      // Moving focus to the CVV as soon as five characters are typed unfocuses the expiry entry,
      // which makes txtExpiration_Unfocused validate it.
      this.txtCvv.Focus();
    }

    private async void TapGestureRecognizerEdit_Tapped(object sender, EventArgs e)
    {
      _ = (sender as Label).BindingContext;
    }

    private async void RemoveItem_Clicked(object sender, EventArgs e)
    {
      // Each card row's Label is bound to its CardDetailsModel, so the tapped card comes from the
      // sender's BindingContext.
      CardDetailsModel cardmodel = (sender as Label).BindingContext as CardDetailsModel;
      if (cardmodel.IsDeleteCard)
      {
        // The confirmation popup's result is awaited, and Cancel leaves the card untouched.
        if (!await new ConfirmPopup("Warning", "Are you sure do you want delete the card.", "OK", "Cancel").Show())
          return;
        int id = Convert.ToInt32(cardmodel.CardId);
        this.DeletePaymentCardDetails(id);
      }
      else
      {
        new AlertPopup("A", "Customer cannot delete his card details.", true, 50, 30).Show();
      }
    }

    private async void DeletePaymentCardDetails(int id)
    {
      string responseResult = "";
      List<CardDetailsModel> cardDetailsModelList1 = new List<CardDetailsModel>();
      // CardId values are numeric strings here, both in the request and in the int.Parse
      // comparisons below.
      responseResult = await this._paymentBusiness.DeletePaymentCardDetails(this._username, this._apiKey, "&cardId=" + id.ToString() + "&cardType=" + this._paymentgatewayShortForm.ToString());
      if (!string.IsNullOrEmpty(responseResult))
      {
        // Only this exact server text, compared case-insensitively, updates the local list. Any
        // other non-empty reply is still shown in the popup below.
        if (responseResult.ToLower() == "card deleted successfully")
        {
          CardDetailsModel cardDetailsModel = this._paymentCardList.Where<CardDetailsModel>(i => int.Parse(i.CardId) == id).FirstOrDefault<CardDetailsModel>();
          cardDetailsModelList1.Remove(cardDetailsModel);
          // The list is rebuilt from every card whose id differs from the deleted one and then
          // rebound to the view; the server is not queried again.
          List<CardDetailsModel> list = this._paymentCardList.Where<CardDetailsModel>(i => int.Parse(i.CardId) != id).ToList<CardDetailsModel>();
          foreach (CardDetailsModel remainingCard in list)
            cardDetailsModelList1.Add(remainingCard);
          this._paymentCardList = cardDetailsModelList1;
          this.Cardslist.ItemsSource = (IEnumerable) cardDetailsModelList1;
        }
        new AlertPopup("A", responseResult, true, 50, 30).Show();
      }
    }

    private void AddCard_Clicked(object sender, EventArgs e)
    {
      // Clears any selected saved card so the page switches cleanly to entering a new card.
      if (this._paymentCardList != null && this._paymentCardList.Count<CardDetailsModel>() > 0)
        this._paymentCardList.Where<CardDetailsModel>(w => w.IsSelected).ToList<CardDetailsModel>().ForEach(w => w.IsSelected = false);
      this.stackAddCard.IsVisible = true;
      this.addButton.IsVisible = false;
      this.txtCardName.Text = Application.Current.Properties["CustomerFullName"].ToString();
    }

    private bool ValidateNewCardDetails()
    {
      // Checks run in a fixed order and stop at the first failure, showing one warning and
      // focusing that field.
      bool flag = true;
      if (this.txtCardName.Text == null && flag)
      {
        flag = false;
        this.DisplayAlert("Warning", "Enter Card Name", "OK");
        this.txtCardName.Focus();
      }
      else if (this.txtCardNo.Text == null && flag)
      {
        flag = false;
        this.DisplayAlert("Warning", "Enter Card Number", "OK");
        this.txtCardNo.Focus();
      }
      else if (this.txtCardNo.Text.Length < 19 && flag)
      {
        flag = false;
        this.DisplayAlert("Warning", "Invalid Card Number", "OK");
        this.txtCardNo.Focus();
      }
      else if (this.txtExpiration.Text == null && flag)
      {
        flag = false;
        this.DisplayAlert("Warning", "Enter Expiration", "OK");
        this.txtExpiration.Focus();
      }
      else if (this.txtExpiration.Text.ToString().Trim().Length < 5 && flag)
      {
        flag = false;
        this.DisplayAlert("Warning", "Invalid Expiration.", "OK");
        this.txtExpiration.Focus();
      }
      else if (this.txtCvv.Text == null && flag)
      {
        flag = false;
        this.DisplayAlert("Warning", "Enter CVV", "OK");
        this.txtCvv.Focus();
      }
      else if (this.txtCvv.Text.Length < 3 && flag)
      {
        flag = false;
        this.DisplayAlert("Warning", "Invalid CVV", "OK");
        this.txtCvv.Focus();
      }
      return flag;
    }

    private async void SaveNewCard_Tapped(object sender, EventArgs e)
    {
      try
      {
        if (!this.ValidateNewCardDetails())
          return;
        // The card number, month and year come from the unfocus handlers' parsed fields. The CVV
        // and cardholder name are read from the entries directly.
        string json = JsonConvert.SerializeObject((object) new NewCardSaveModel()
        {
          requestType = "saveCreditCard",
          apiUsername = this._username,
          apiKey = this._apiKey,
          customerId = this._customerId,
          providerId = this._providerId,
          gateway = this._paymentgateway.ToString(),
          cardnumber = this._cardNumber,
          expiryYear = this._year.ToString(),
          expiryMonth = this._month.ToString().Length == 1 ? "0" + this._month.ToString() : this._month.ToString(),
          cvv = this.txtCvv.Text.ToString(),
          cardholdername = this.txtCardName.Text.ToString(),
          SaveCard = true
        });
        // On a false result the form stays open with its values. On success the list is reloaded
        // and the add form is swapped back for the add button.
        if (!await this._paymentBusiness.SaveNewCard(json))
          return;
        this.GetSaveCardsList();
        this.stackAddCard.IsVisible = false;
        this.addButton.IsVisible = true;
      }
      catch (Exception ex)
      {
        // Any exception ends the handler with no message to the user and no change to the form.
        string message = ex.Message;
      }
    }

    protected override bool OnBackButtonPressed()
    {
      this.Navigation.PopAsync();
      // Returning true marks the back press as handled after popping this page explicitly.
      return true;
    }

    private void DefaultCard_Tapped(object sender, EventArgs e)
    {
    }
  }
}
