/*
 * These are cart page handlers for removing a gift card, a referral code or in-store credit, for
 * applying in-store credit, and for opening policy pages. Each credit handler recomputes the total
 * from the group totals in _cartGroupModelList, adding the advance booking fee, tax and shipping
 * and subtracting discounts. It writes the result into shared fields such as _totalCartAmount and
 * storeCreditAppliedAmt and into the page labels. calculateProductWiseDisc is always called before
 * productwiseDisc or productwiseTaxAmt is read. The remove handlers finish by restoring the themed
 * colours of the discount buttons. The policy handlers fetch links through _cartBusiness or read
 * text from Application.Current.Properties and show it in a page or popup.
 */
using System;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BaseXamarinApp.Views
{
    public partial class CartPage : ContentPage
    {
        /// <summary>
        /// Removes the gift card, or the referral code when ReferralCodeRemove_Tapped passes its
        /// panel as the sender, then rebuilds the total from the group totals with tax, shipping
        /// and all discounts, and re-enables the discount buttons.
        /// </summary>
        private void GiftcardCodeRemove_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only ReferralCodeRemove_Tapped passes referralCodeShow, so a tap on the gift
                // card panel itself leaves referral false.
                bool referral = sender == referralCodeShow;
                if (!referral)
                {
                    // Gift card state is cleared only on a real gift card removal; a referral
                    // removal keeps giftCardAmount as it was.
                    giftCardAmount = 0;
                    giftCardAppliedText.Text = "";
                    giftCardShow.IsVisible = false;
                }
                // Both kinds of removal replace couponCodes with a new CouponCodes object.
                couponCodes = new CouponCodes();
                // The registration fee is reset before the total is built; advanceBookingFee is
                // kept and added below.
                registrationFee=0;
                // Starting point is the plain sum of group totals; fees, tax and shipping are
                // added only after the discount sums below.
                _totalCartAmount = _cartGroupModelList.Select(c => c.GroupTotal).Sum();
                double totalMembershipdisc = 0;
                foreach (CartGroupModel item in _cartGroupModelList)
                {
                    // Package lines add their whole ProductTotalPrice to the discount and
                    // membership lines add MemberShipDiscountedPrice; a line carrying both names
                    // is counted in both loops.
                    if (item.Any(c => !string.IsNullOrEmpty(c.PackageName)))
                    {
                        foreach (var member in item.Where(c => !string.IsNullOrEmpty(c.PackageName)).ToList().Where(c => !string.IsNullOrEmpty(c.PackageName)).ToList())
                            totalMembershipdisc += member.ProductTotalPrice;
                    }
                    if (item.Any(c => !string.IsNullOrEmpty(c.MembershipName)))
                    {
                        foreach (var member in item.Where(c => !string.IsNullOrEmpty(c.MembershipName)).ToList().Where(c => !string.IsNullOrEmpty(c.MembershipName)).ToList())
                            totalMembershipdisc += member.MemberShipDiscountedPrice;
                    }
                }
                // productwiseDisc and productwiseTaxAmt are read right after this call, so the
                // call must stay ahead of them.
                calculateProductWiseDisc();
                totalMembershipdisc += productwiseDisc;
                // An empty or zero cart stays at 0 without fees; for example group totals 100,
                // booking fee 10, tax 8 and shipping 5 give 123.
                _totalCartAmount = _totalCartAmount > 0 ? _totalCartAmount + advanceBookingFee + productwiseTaxAmt + cartshippingPrice : 0;
                taxPrice.Text = string.Format("  {0:C2}", productwiseTaxAmt);
                // With credit 50 and total 123 this reads: credit of $50 applied, remaining credit
                // 0.00, remaining balance 73.00; the credit shown applied is the smaller of credit
                // and total.
                lblReaminingInsAmt.Text = "In-store credit of $" + (StoreAmountval > _totalCartAmount ? _totalCartAmount : StoreAmountval).ToString() + " applied. Remaining in-store credit " + string.Format("{0:C2}", (StoreAmountval - _totalCartAmount >= 0 ? StoreAmountval - _totalCartAmount : 0)) + ".Remaining balance " + string.Format("{0:C2}", (StoreAmountval - _totalCartAmount >= 0 ? 0 : _totalCartAmount - StoreAmountval));
                // The discount is the membership, package and product sums plus any applied store
                // credit, and the total is floored at 0 rather than going negative.
                if (totalMembershipdisc + storeCreditAppliedAmt > 0)
                {
                    _totalDiscountAmount = totalMembershipdisc + storeCreditAppliedAmt;
                    _totalCartAmount = _totalCartAmount >= totalMembershipdisc + storeCreditAppliedAmt ? _totalCartAmount - (totalMembershipdisc + storeCreditAppliedAmt) : 0;
                    discountAmount.Text = string.Format("Discount:   {0:C2}", _totalDiscountAmount);
                    discountAmount.IsVisible = true;
                }
                else
                {
                    discountAmount.Text = string.Format("Discount:   {0:C2}", 0);
                    discountAmount.IsVisible = false;
                }
                totalCartPrice.Text = string.Format(" {0:C2}", _totalCartAmount);
                // The message follows the sender, so one popup text covers both gift card and
                // referral removal.
                var alertPopup = new AlertPopup("A", referral ? "Referral code has been removed." : "Giftcard has been removed.", true, 50, 30);
                alertPopup.Show();
                object PageThemePrimaryButonColor;
                object PageThemePrimaryButonTextColor;

                // The theme colours come from application resources; if a key is missing the value
                // is null, the Color cast below throws, and the catch ends the method with the
                // buttons unchanged.
                Xamarin.Forms.Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out PageThemePrimaryButonColor);
                Xamarin.Forms.Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out PageThemePrimaryButonTextColor);
                // On a group-on service only groupOnBtn is touched; it is enabled and recoloured
                // but left hidden.
                if (_isGroupOnService)
                {
                    groupOnBtn.IsVisible = false;
                    groupOnBtn.IsEnabled = true;
                    groupOnBtn.BackgroundColor = (Color)PageThemePrimaryButonColor;
                    groupOnBtn.TextColor = (Color)PageThemePrimaryButonTextColor;
                }

                else
                {
                    instoreamountBtn.IsEnabled = true;
                    instoreamountBtn.BackgroundColor = (Color)PageThemePrimaryButonColor;
                    instoreamountBtn.TextColor = (Color)PageThemePrimaryButonTextColor;
                    promoCodeBtn.IsEnabled = true;
                    promoCodeBtn.BackgroundColor = (Color)PageThemePrimaryButonColor;
                    promoCodeBtn.TextColor = (Color)PageThemePrimaryButonTextColor;
                    giftCardBtn.IsEnabled = true;
                    giftCardBtn.BackgroundColor = (Color)PageThemePrimaryButonColor;
                    giftCardBtn.TextColor = (Color)PageThemePrimaryButonTextColor;
                    referalCodeBtn.IsEnabled = true;
                    referalCodeBtn.BackgroundColor = (Color)PageThemePrimaryButonColor;
                    referalCodeBtn.TextColor = (Color)PageThemePrimaryButonTextColor;
                }
            }
            catch (Exception Ex)
            {
                // Any exception is swallowed, and field and label changes made before it stay in
                // place.
                var excepmessage = Ex.Message;
            }
        }
        /// <summary>
        /// Referral state is cleared first, then the gift card handler rebuilds the total, with
        /// referralCodeShow passed as sender so the gift card is kept and the referral message is
        /// shown.
        /// </summary>
        private void ReferralCodeRemove_Tapped(object sender, EventArgs e)
        {
            referralCodeAmount = 0;
            referralCodeAppliedText.Text = "";
            referralCodeShow.IsVisible = false;
            GiftcardCodeRemove_Tapped(referralCodeShow, e);
        }
        private void instoreamount_Clicked(object sender, EventArgs e)
        {
            try
            {
                    // This total has booking fee and shipping but no tax yet; tax is added
                    // separately in each branch below.
                    _totalCartAmount = _cartGroupModelList.Select(c => c.GroupTotal).Sum() + advanceBookingFee + cartshippingPrice;
                    double _discountAmountVal = _totalCartAmount;
                    double discountval = 0;
                    // The credit entry panel is swapped for the panel showing the applied and
                    // remaining credit.
                    slInstoreCredit.IsVisible = false;
                    slRemainigIstAmt.IsVisible = true;
                calculateProductWiseDisc();
                // The product-wise discount becomes the coupon amount used in every comparison
                // below.
                _totalCouponAmount = productwiseDisc;
                // Both arms of the condition yield StoreAmountval, so the applied amount is always
                // the full credit.
                storeCreditAppliedAmt = ((StoreAmountval - _discountAmountVal) >= 0) ? StoreAmountval : StoreAmountval;
                // True when credit plus all discounts does not cover total plus tax; for example
                // total 100, tax 8, coupon 10 and credit 30 gives 40 ≤ 108, so this branch runs.
                if (StoreAmountval + _totalCouponAmount + membershipTotalDiscout+ packageTotalDiscout <= _totalCartAmount + productwiseTaxAmt)
                    {
                        double afterdiscamount = _discountAmountVal - (_totalCouponAmount + membershipTotalDiscout + packageTotalDiscout) + productwiseTaxAmt;
                        if (giftCardAmount > afterdiscamount)
                        {
                            afterdiscamount = 0;
                        }
                        else
                        {
                            // The gift card is taken off afterdiscamount only for the label text;
                            // the total itself is reduced by the gift card after the branches.
                            if (afterdiscamount >= giftCardAmount)
                                afterdiscamount = afterdiscamount - giftCardAmount;
                        }
                        lblReaminingInsAmt.Text = "In-store credit of $" + (StoreAmountval >= afterdiscamount ? afterdiscamount : StoreAmountval).ToString() + " applied. Remaining in-store credit " + string.Format("{0:C2}", (StoreAmountval - afterdiscamount >= 0 ? StoreAmountval - afterdiscamount : 0)) + ".Remaining balance " + string.Format("{0:C2}", (StoreAmountval - afterdiscamount >= 0 ? 0 : afterdiscamount - StoreAmountval));
                        // In the example 100 − (30 + 10) + 8 = 68 remains to pay and the discount
                        // shown is 40.
                        _discountAmountVal = _totalCartAmount - (StoreAmountval + (_totalCouponAmount + membershipTotalDiscout + packageTotalDiscout));
                        discountval = StoreAmountval + (_totalCouponAmount + membershipTotalDiscout + packageTotalDiscout);
                        _discountAmountVal = _discountAmountVal + productwiseTaxAmt;
                    }
                    else
                    {
                        // The credit covers everything here; with total 100, tax 8, coupon 10 and
                        // credit 200, the discount becomes 98 + 10 = 108, the credit applied is 98
                        // and nothing remains to pay.
                        discountval = _discountAmountVal + productwiseTaxAmt - (_totalCouponAmount + membershipTotalDiscout + packageTotalDiscout) > 0 ? _discountAmountVal + productwiseTaxAmt - (_totalCouponAmount + membershipTotalDiscout + packageTotalDiscout) + (_totalCouponAmount + membershipTotalDiscout + packageTotalDiscout) : (_totalCouponAmount + membershipTotalDiscout + packageTotalDiscout);
                        double _cpAmountVal = _discountAmountVal + productwiseTaxAmt - (_totalCouponAmount + membershipTotalDiscout + packageTotalDiscout) > 0 ? _discountAmountVal + productwiseTaxAmt - (_totalCouponAmount + membershipTotalDiscout + packageTotalDiscout) : 0;
                        lblReaminingInsAmt.Text = "In-store credit of $" + (_cpAmountVal) + " applied. Remaining in-store credit $" + string.Format("{0:C2}", (StoreAmountval - _cpAmountVal > 0 ? StoreAmountval - _cpAmountVal : 0).ToString() + ".Remaining balance " + string.Format("{0:C2}", 0));
                        _discountAmountVal = 0;
                    }

                    // The gift card is subtracted from the amount due, floored at 0, in both
                    // branches.
                    if (giftCardAmount > _discountAmountVal)
                    {
                        _discountAmountVal = 0;
                    }
                    else
                    {
                        if (_discountAmountVal >= giftCardAmount)
                            _discountAmountVal = _discountAmountVal - giftCardAmount;
                    }
                    totalCartPrice.Text = string.Format(" {0:C2}", _discountAmountVal);
                    _totalCartAmount = _discountAmountVal;
                    // The check compares formatted text, so it matches only when the currency
                    // format renders zero as " $0.00"; a zero total then turns the button into a
                    // booking confirmation, sets _nobillingPage and hides pay-later.
                    if (totalCartPrice.Text == " $0.00")
                    {
                        btnProceedPay.Text = "CONFIRM BOOKING";
                        _nobillingPage = true;
                        frmPayLater.IsVisible = false;
                    }
                    // The discount label shows the credit and discounts combined, or is hidden
                    // when that sum is 0.
                    if (discountval > 0)
                    {
                        discountAmount.IsVisible = true;
                        discountAmount.Text = string.Format("Discount:   {0:C2}", discountval);
                    }
                    else
                    {
                        discountAmount.IsVisible = false;
                    }
            }
            catch (Exception Ex)
            {
                var excepmessage = Ex.Message;
            }
        }
        private void InstoreCodeRemove_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Clearing the applied credit first means the discount below includes only
                // membership, package and product amounts.
                storeCreditAppliedAmt = 0;
                lblReaminingInsAmt.Text = "";
                slRemainigIstAmt.IsVisible = false;
                slInstoreCredit.IsVisible = true;
                registrationFee=0;
                // These are the same package and membership sums as in the gift card handler.
                double totalMembershipdisc = 0;
                foreach (CartGroupModel item in _cartGroupModelList)
                {
                    if (item.Any(c => !string.IsNullOrEmpty(c.PackageName)))
                    {
                        foreach (var member in item.Where(c => !string.IsNullOrEmpty(c.PackageName)).ToList().Where(c => !string.IsNullOrEmpty(c.PackageName)).ToList())
                            totalMembershipdisc += member.ProductTotalPrice;
                    }
                    if (item.Any(c => !string.IsNullOrEmpty(c.MembershipName)))
                    {
                        foreach (var member in item.Where(c => !string.IsNullOrEmpty(c.MembershipName)).ToList().Where(c => !string.IsNullOrEmpty(c.MembershipName)).ToList())
                            totalMembershipdisc += member.MemberShipDiscountedPrice;
                    }
                }
                calculateProductWiseDisc();
                // The booking fee is kept, so it is included here.
                _totalCartAmount = _cartGroupModelList.Select(c => c.GroupTotal).Sum() + advanceBookingFee;
                totalMembershipdisc += productwiseDisc;
                // Tax and shipping are added only when the cart is non-empty, as in the gift card
                // handler.
                _totalCartAmount = _totalCartAmount > 0 ? _totalCartAmount + productwiseTaxAmt + cartshippingPrice : 0;
                taxPrice.Text = string.Format("  {0:C2}", productwiseTaxAmt);
                lblReaminingInsAmt.Text = "In-store credit of $" + (StoreAmountval > _totalCartAmount ? _totalCartAmount : StoreAmountval).ToString() + " applied. Remaining in-store credit " + string.Format("{0:C2}", (StoreAmountval - _totalCartAmount >= 0 ? StoreAmountval - _totalCartAmount : 0)) + ".Remaining balance " + string.Format("{0:C2}", (StoreAmountval - _totalCartAmount >= 0 ? 0 : _totalCartAmount - StoreAmountval));
                // storeCreditAppliedAmt is already 0 here, so this condition and the discount
                // depend only on the discount sums.
                if (totalMembershipdisc + storeCreditAppliedAmt > 0)
                {
                    _totalDiscountAmount = totalMembershipdisc + storeCreditAppliedAmt;
                    _totalCartAmount = _totalCartAmount >= totalMembershipdisc + storeCreditAppliedAmt ? _totalCartAmount - (totalMembershipdisc + storeCreditAppliedAmt) : 0;
                    discountAmount.Text = string.Format("Discount:   {0:C2}", _totalDiscountAmount);
                    discountAmount.IsVisible = true;
                }
                else
                {
                    discountAmount.Text = string.Format("Discount:   {0:C2}", 0);
                    discountAmount.IsVisible = false;
                }

                // Unlike the gift card handler, this path keeps the gift card and subtracts it
                // from the total, floored at 0.
                _totalCartAmount = _totalCartAmount > giftCardAmount ? _totalCartAmount - giftCardAmount : 0;
                totalCartPrice.Text = string.Format(" {0:C2}", _totalCartAmount);
                var alertPopup = new AlertPopup("A", "Instore amount has been removed.", true, 50, 30);
                alertPopup.Show();
                object PageThemePrimaryButonColor;
                object PageThemePrimaryButonTextColor;

                // These are the same theme lookups as the gift card handler, with the same
                // exception if a key is missing.
                Xamarin.Forms.Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out PageThemePrimaryButonColor);
                Xamarin.Forms.Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out PageThemePrimaryButonTextColor);
                // On a group-on service the group-on button is shown and re-enabled, so a code can
                // still be entered; the other discount buttons are left as they are.
                if (_isGroupOnService)
                {
                    groupOnBtn.IsVisible = true;
                    groupOnBtn.IsEnabled = true;
                    groupOnBtn.BackgroundColor = (Color)PageThemePrimaryButonColor;
                    groupOnBtn.TextColor = (Color)PageThemePrimaryButonTextColor;
                }
                else
                {
                    instoreamountBtn.IsEnabled = true;
                    instoreamountBtn.BackgroundColor = (Color)PageThemePrimaryButonColor;
                    instoreamountBtn.TextColor = (Color)PageThemePrimaryButonTextColor;
                    promoCodeBtn.IsEnabled = true;
                    promoCodeBtn.BackgroundColor = (Color)PageThemePrimaryButonColor;
                    promoCodeBtn.TextColor = (Color)PageThemePrimaryButonTextColor;
                    giftCardBtn.IsEnabled = true;
                    giftCardBtn.BackgroundColor = (Color)PageThemePrimaryButonColor;
                    giftCardBtn.TextColor = (Color)PageThemePrimaryButonTextColor;
                    referalCodeBtn.IsEnabled = true;
                    referalCodeBtn.BackgroundColor = (Color)PageThemePrimaryButonColor;
                    referalCodeBtn.TextColor = (Color)PageThemePrimaryButonTextColor;
                }
            }
            catch (Exception Ex)
            {
                var excepmessage = Ex.Message;
            }
        }
        
        private async void CancellationsReturns_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The policy links are fetched again on every tap; the provider id is passed as a
                // query fragment along with the user name and API key.
                CancellationAndShippingPolicyModel response = await _cartBusiness.GetCancellationAndShippingPolicy(this._username, this._apiKey, "&providerId=" + _providerId);
                // If the fetch fails, the catch swallows the error and no page is pushed.
                await Navigation.PushAsync(new PopUp.cartpagePopup(response.CancelTextUrl, "Cancellation & Returns"));
            }
            catch (Exception ex)
            {
                var exempt = ex.Message;
            }
        }
        private async void ShippingPolicy_Clicked(object sender, EventArgs e)
        {
            try
            {
                CancellationAndShippingPolicyModel response = await _cartBusiness.GetCancellationAndShippingPolicy(this._username, this._apiKey, "&providerId=" + _providerId);
                // This uses the same response type as the cancellation handler but opens its
                // shipping policy link.
                await Navigation.PushAsync(new PopUp.cartpagePopup(response.ShippingPolicyTextUrl, "Shipping Policy"));
            }
            catch (Exception ex)
            {
                var exempt = ex.Message;
            }
        }
        private async void TapGestureRecognizerPrivacy_Tapped(object sender, EventArgs e)
        {
            // When no privacy text has been stored under this key, the tap does nothing.
            if (Application.Current.Properties.ContainsKey("PrivacyPolicy"))
            {
                TermsofServicePopup popup = new TermsofServicePopup(Application.Current.Properties["PrivacyPolicy"].ToString(), "Privacy Policy");
                await popup.Show();
            }
        }

        private async void TapGestureRecognizerTerms_Tapped(object sender, EventArgs e)
        {
            // When no terms text has been stored under this key, the tap does nothing.
            if (Application.Current.Properties.ContainsKey("TermsofService"))
            {
                TermsofServicePopup popup = new TermsofServicePopup(Application.Current.Properties["TermsofService"].ToString(), "Terms of Service");
                await popup.Show();
            }
        }

    }
}
