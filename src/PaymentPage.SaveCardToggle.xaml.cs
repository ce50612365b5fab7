/*
 * Two click handlers toggle whether the card is saved: each sets _saveCard, hides the button just
 * pressed, shows the other, and restyles the frame and label to match.
 */
using System;
using BaseXamarinApp.Model;
using Newtonsoft.Json;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views
{
    public partial class PaymentPage : ContentPage
    {
        void checkBtnSaveCard_Clicked(System.Object sender, System.EventArgs e)
        {
            // Turning saving off restores fixed white and black colors rather than theme colors.
            _saveCard = false;
            checkBtnSaveCard.IsVisible = false;
            addBtnSaveCard.IsVisible = true;
            myframe.BackgroundColor = Color.White;
            lblsavecard.TextColor = Color.Black;
        }

        void addBtnSaveCard_Clicked(System.Object sender, System.EventArgs e)
        {
            _saveCard = true;
            checkBtnSaveCard.IsVisible = true;
            addBtnSaveCard.IsVisible = false;
            object objbtncolor;
            // The selected look takes its colors from application-wide resources, so it follows
            // the current theme.
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out objbtncolor);
            object objBtnTextColor;
            Application.Current.Resources.TryGetValue("PageThemeSecondaryButtonTextColor", out objBtnTextColor);
            myframe.BackgroundColor = (Color)objbtncolor;
            lblsavecard.TextColor = (Color)objBtnTextColor;
        }
    }
}
