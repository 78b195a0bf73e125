/*
 * Shows an about window with two links that open web pages, a close button, and a box for
 * activating a license key. Activation is passed to the application's platform proxy, and the
 * proxy's callback shows either an error, the new license message or a generic failure. Init fills
 * the trial-state text from the first line of existing license data.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using GalveNo.API.Licensing;
using GalveNo.CodeModel;
using GalveNo.Helpers;
using GalveNo.GUI.Helpers;
using IxlaVel.Windows;
using Avalonia.Input;

namespace GalveNo.GUI;
public partial class AboutProduct : Window
{
    public AboutProduct()
    {
        InitializeComponent();

        ActivateButton.Click += ActivateButton_Click;
        CloseButton.Click += CloseButton_Click;
        WebsiteLink.PointerPressed += WebsiteLink_PointerPressed;
        DocsLink.PointerPressed += DocsLink_PointerPressed;
    }

    private void DocsLink_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        WebHelper.BrowseLink("https://www.product.example/documentation/getting-started");
    }

    private void WebsiteLink_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        WebHelper.BrowseLink("https://www.product.example");
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }

    private async void ActivateButton_Click(object? sender, RoutedEventArgs e)
    {
        // The result comes back through the callback, not a return value.
        CCApplication.GetInstance().PlatformProxy.ActivateLicenseKey(LicenseKeyBox.Text!,
            (error, licenseData) =>
            {
                // The error is checked first, so it wins even if license data also came back.
                if (error != null)
                {
                    IxlaVel.Windows.MessageBox.Show(this, "License Activation",
                        error, MessageKind.Alert);
                }
                else if (licenseData != null)
                {
                    // The label takes the whole message here, while Init keeps only the first
                    // line.
                    TrialStateText.Text = licenseData.LicenseMessage;

                    IxlaVel.Windows.MessageBox.Show(this, "License Activation",
                        "Activated License Info:\n" + licenseData.LicenseMessage, MessageKind.Info);
                }
                else
                {
                    IxlaVel.Windows.MessageBox.Show(this, "License Activation",
                        "Can't activate the license", MessageKind.Alert);
                }
            });
    }

    public void Init(LicenseData licenseData)
    {
        // Split always yields at least one element, so [0] holds even for an empty message. For
        // example, "ManualTrial: 5 days\nmore" becomes "5 days".
        string s = licenseData.LicenseMessage.Split('\n')[0];
        string trimmed = s.Replace("ManualTrial:", "").Trim();
        TrialStateText.Text = trimmed;
    }
}
