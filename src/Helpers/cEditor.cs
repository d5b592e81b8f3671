using System.ComponentModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Selridex.MobileApp.Models;


namespace Selridex.MobileApp.Helpers
{
    /// <summary>
    /// Editor that can be made read-only by undoing every text change while enableEditing is false.
    /// </summary>
    public class cEditor : Editor
    {


        public cEditor()
        {
        }

        public bool enableEditing { get; set; } = true;

        /// <summary>
        /// Last accepted text; reverting to it re-enters OnTextChanged, which then sees equal text
        /// and stops.
        /// </summary>
        private string text = string.Empty;
        protected override void OnTextChanged(string oldValue, string newValue)
        {
            // Jika editing dimatikan dan Teks berubah maka kembalikan teks nya
            if (!enableEditing && text != newValue)
            {
                Text = text;
                return;
            }

            // Selain itu simpan newValue sebagai teks terakhir
            text = newValue;
        }
    }
}
