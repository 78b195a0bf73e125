/*
 * Keeps the AIView given at construction in a read-only field; the class exposes no other members.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using BrinoVel.Drawing.Helpers;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.Model.Tokens;
using GalveNo.API.CodeModel;
using GalveNo.Helpers;

namespace BrinoVel.View.Drawing
{
    internal class AuditDrawing
    {
        private readonly AIView _mainView;

        public AuditDrawing(AIView view)
        {
            _mainView = view;
        }
    }
}
