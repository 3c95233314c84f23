/*
 * Shows a transparent overlay with one ImGui window holding a single line of text, started through
 * StartOverlay.
 */
using System.Numerics;
using ClickableTransparentOverlay;
using ImGuiNET;

namespace Loaded
{
    public class HelloOverlay : Overlay
    {
        public HelloOverlay()
        {
            
        }

        protected override void Render()
        {
            
            // Begin must pair with the End below; calls between them draw into this window.
            ImGui.Begin("1488");
            ImGui.Text("Привет из DLL!");
            ImGui.End();
        }

        public void StartOverlay()
        {
            Run();
        }
    }


}
