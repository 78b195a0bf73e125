/*
 * Exposes one static entry point that maps an AI response and its drawing panel to an
 * IResponseDrawing.
 */
namespace BrinoVel.View.Drawing
{
    internal class ResponseDrawingFactory
    {
        public static IResponseDrawing CreateResponseDrawing(Model.Responses.AIResponse response, AIDrawingPanel aIGui)
        {
            return null;
        }
    }
}
