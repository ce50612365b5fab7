namespace BaseXamarinApp.Views.Dashboard {
    public partial class OutstandingBalancePage : global::Xamarin.Forms.ContentPage {
        internal object LoadDataTemplate() {
            global::Xamarin.Forms.ViewCell cell = new global::Xamarin.Forms.ViewCell();
            global::Xamarin.Forms.StackLayout rootLayout = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Frame frame = new global::Xamarin.Forms.Frame();
            global::Xamarin.Forms.StackLayout contentLayout = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.StackLayout headerLayout = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Label invoiceCaptionLabel = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Label invoiceNumberLabel = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Label invoiceDateLabel = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.StackLayout bodyLayout = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.StackLayout detailsLayout = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.StackLayout amountLayout = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Label amountCaptionLabel = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Label amountLabel = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.StackLayout statusLayout = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Label statusCaptionLabel = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.Label statusLabel = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.StackLayout actionsLayout = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Label pdfLabel = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.TapGestureRecognizer pdfTap = new global::Xamarin.Forms.TapGestureRecognizer();
            global::Xamarin.Forms.StackLayout payLayout = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Label checkLabel = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.TapGestureRecognizer checkTap = new global::Xamarin.Forms.TapGestureRecognizer();
            global::Xamarin.Forms.Label unCheckLabel = new global::Xamarin.Forms.Label();
            global::Xamarin.Forms.TapGestureRecognizer unCheckTap = new global::Xamarin.Forms.TapGestureRecognizer();
            global::Xamarin.Forms.BoxView separator = new global::Xamarin.Forms.BoxView();

            global::Xamarin.Forms.Internals.NameScope nameScope = new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
            ((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("check", checkLabel);
            if (checkLabel.StyleId == null) {
                checkLabel.StyleId = "check";
            }
            ((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("unCheck", unCheckLabel);
            if (unCheckLabel.StyleId == null) {
                unCheckLabel.StyleId = "unCheck";
            }

            rootLayout.Padding = new global::Xamarin.Forms.Thickness(0);
            rootLayout.Spacing = 0;
            rootLayout.BackgroundColor = global::Xamarin.Forms.Color.Transparent;

            frame.SetDynamicResource(global::Xamarin.Forms.VisualElement.OpacityProperty, "OpacityForFirstCell");
            frame.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "GridRowFirstColor");
            frame.CornerRadius = 0;
            frame.Padding = new global::Xamarin.Forms.Thickness(0);
            frame.HasShadow = false;
            frame.SetDynamicResource(global::Xamarin.Forms.Frame.OutlineColorProperty, "PageItemSectionHeadingColor");
            frame.SetDynamicResource(global::Xamarin.Forms.Frame.BorderColorProperty, "PageItemSectionHeadingColor");
            frame.Margin = new global::Xamarin.Forms.Thickness(0, 0, 0, 0);

            contentLayout.Orientation = global::Xamarin.Forms.StackOrientation.Vertical;
            contentLayout.WidthRequest = 500;
            contentLayout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand;
            contentLayout.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
            contentLayout.Padding = new global::Xamarin.Forms.Thickness(0);
            contentLayout.Spacing = 0;
            contentLayout.BackgroundColor = global::Xamarin.Forms.Color.Transparent;

            headerLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
            headerLayout.HeightRequest = 30;
            headerLayout.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");
            headerLayout.Padding = new global::Xamarin.Forms.Thickness(10, 5, 14, 5);

            invoiceCaptionLabel.Text = "Invoice #:";
            invoiceCaptionLabel.FontAttributes = global::Xamarin.Forms.FontAttributes.Bold;
            invoiceCaptionLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            invoiceCaptionLabel.FontSize = 14;
            invoiceCaptionLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Start;
            invoiceCaptionLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            invoiceCaptionLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start;
            headerLayout.Children.Add(invoiceCaptionLabel);

            invoiceNumberLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("InvoiceNumber", stringFormat: "{0}"));
            invoiceNumberLabel.FontAttributes = global::Xamarin.Forms.FontAttributes.Bold;
            invoiceNumberLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            invoiceNumberLabel.FontSize = 14;
            invoiceNumberLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Start;
            invoiceNumberLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            invoiceNumberLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand;
            headerLayout.Children.Add(invoiceNumberLabel);

            invoiceDateLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("InvocideDisplayDate"));
            invoiceDateLabel.FontAttributes = global::Xamarin.Forms.FontAttributes.Bold;
            invoiceDateLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            invoiceDateLabel.FontSize = 14;
            invoiceDateLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End;
            invoiceDateLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            invoiceDateLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End;
            headerLayout.Children.Add(invoiceDateLabel);
            contentLayout.Children.Add(headerLayout);

            bodyLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
            bodyLayout.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "PageItemSectionColor");
            bodyLayout.Padding = new global::Xamarin.Forms.Thickness(10, 0, 10, 0);

            detailsLayout.Orientation = global::Xamarin.Forms.StackOrientation.Vertical;
            detailsLayout.Padding = new global::Xamarin.Forms.Thickness(0, 7, 7, 7);
            detailsLayout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand;

            amountLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
            amountCaptionLabel.Text = "Amount: ";
            amountCaptionLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "PageItemSectionTextColor");
            amountCaptionLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Start;
            amountCaptionLabel.FontSize = 15;
            amountCaptionLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            amountCaptionLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start;
            amountLayout.Children.Add(amountCaptionLabel);

            amountLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Amount", stringFormat: "{0:C2}"));
            amountLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "PriceColor");
            amountLabel.FontSize = 15;
            amountLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Start;
            amountLabel.FontAttributes = global::Xamarin.Forms.FontAttributes.Bold;
            amountLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            amountLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start;
            amountLayout.Children.Add(amountLabel);
            detailsLayout.Children.Add(amountLayout);

            statusLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
            statusCaptionLabel.Text = "Status: ";
            statusCaptionLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "PageItemSectionTextColor");
            statusCaptionLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Start;
            statusCaptionLabel.FontSize = 15;
            statusCaptionLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            statusCaptionLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start;
            statusLayout.Children.Add(statusCaptionLabel);

            statusLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("PaymentStatus"));
            statusLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "PageItemSectionTextColor");
            statusLabel.FontSize = 15;
            statusLabel.FontAttributes = global::Xamarin.Forms.FontAttributes.Bold;
            statusLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Start;
            statusLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            statusLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start;
            statusLayout.Children.Add(statusLabel);
            detailsLayout.Children.Add(statusLayout);
            bodyLayout.Children.Add(detailsLayout);

            actionsLayout.Margin = new global::Xamarin.Forms.Thickness(5, 5, 0, 5);
            actionsLayout.Orientation = global::Xamarin.Forms.StackOrientation.Vertical;
            actionsLayout.WidthRequest = 30;

            pdfLabel.Text = "\uEADF";
            pdfLabel.SetDynamicResource(global::Xamarin.Forms.Label.FontFamilyProperty, "Fonticomoon");
            pdfLabel.FontSize = 22.5;
            pdfLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "PriceColor");
            pdfLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End;
            pdfLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            pdfLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End;
            pdfTap.Tapped += this.TapGestureRecognizerPdfImage_Tapped;
            pdfLabel.GestureRecognizers.Add(pdfTap);
            actionsLayout.Children.Add(pdfLabel);

            payLayout.Padding = new global::Xamarin.Forms.Thickness(0, 0, 0, 3);
            payLayout.Spacing = 0;
            payLayout.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("ShowPayButton"));
            payLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
            payLayout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
            payLayout.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;

            checkLabel.Text = "\uEA52";
            checkLabel.SetDynamicResource(global::Xamarin.Forms.Label.FontFamilyProperty, "Fonticomoon");
            checkLabel.FontSize = 21;
            checkLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "PageItemSectionTextColor");
            checkLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End;
            checkLabel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsSelected"));
            checkLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            checkLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End;
            checkTap.Tapped += this.TapGestureRecognizercheck_Tapped;
            checkLabel.GestureRecognizers.Add(checkTap);
            payLayout.Children.Add(checkLabel);

            unCheckLabel.Text = "\uEA53";
            unCheckLabel.SetDynamicResource(global::Xamarin.Forms.Label.FontFamilyProperty, "Fonticomoon");
            unCheckLabel.FontSize = 21;
            unCheckLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "PageItemSectionTextColor");
            unCheckLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End;
            unCheckLabel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsNotSelected"));
            unCheckLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            unCheckLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End;
            unCheckTap.Tapped += this.TapGestureRecognizerunCheck_Tapped;
            unCheckLabel.GestureRecognizers.Add(unCheckTap);
            payLayout.Children.Add(unCheckLabel);

            actionsLayout.Children.Add(payLayout);
            bodyLayout.Children.Add(actionsLayout);
            contentLayout.Children.Add(bodyLayout);
            frame.Content = contentLayout;
            rootLayout.Children.Add(frame);

            separator.HeightRequest = 5;
            separator.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "ListItemSeprator");
            rootLayout.Children.Add(separator);

            cell.View = rootLayout;
            return cell;
        }
    }
}
