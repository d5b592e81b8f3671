/*
 * A language picker: tapping one of three labels stores the matching Language in
 * StaticData.language, then runs the callback given to the constructor.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using System;
using System.Net.Http;
using System.Text.Json;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Mopups.Services;


namespace Selridex.MobileApp.Views.nsLang
{
    public partial class LanguagesPage : ContentPage
    {
        /// <summary>
        /// Set only by the one-argument constructor; the parameterless one leaves it null and binds
        /// no taps.
        /// </summary>
        private Action _loadLoginPage { get; set; }

        public LanguagesPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// this() runs InitializeComponent first, so the labels exist before bindActions attaches
        /// handlers.
        /// </summary>
        public LanguagesPage(Action loadLoginPage) : this()
        {
            _loadLoginPage = loadLoginPage;
            bindActions();
        }
        private void bindActions()
        {
            lblGE.GestureRecognizers.AddTapRecognizerAction(lblGE_Clicked);
            lblEN.GestureRecognizers.AddTapRecognizerAction(lblEN_Clicked);
            lblRU.GestureRecognizers.AddTapRecognizerAction(lblRU_Clicked);

        }

        private void lblRU_Clicked()
        {
            StaticData.language = Language.RU;
            _loadLoginPage.Invoke();
        }

        private void lblEN_Clicked()
        {
            StaticData.language = Language.EN;
            _loadLoginPage.Invoke();
        }

        private void lblGE_Clicked()
        {
            // The GE label maps to Language.KA.
            StaticData.language = Language.KA;
            _loadLoginPage.Invoke();
        }
    }
}
