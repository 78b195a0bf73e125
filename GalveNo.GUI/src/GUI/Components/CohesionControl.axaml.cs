/*
 * Shows the clusters of a code node: PopulateClusters asks the platform proxy for connected
 * components by the node's id, and the callback replaces the CohesionContent child with a
 * ClusterGrid built from the returned dictionary of named node lists.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Styling;
using IxlaVel;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Helpers;
using GalveNo.GUI.Settings;
using GalveNo.API.AI;

namespace GalveNo.GUI.Components
{
    public partial class CohesionControl : UserControl
    {
        public CohesionControl()
        {
            InitializeComponent();
        }

        public void PopulateClusters(GalveNo.API.CodeModel.NodeBaseProxy nodeBaseProxy)
        {
            CCApplication.GetInstance().PlatformProxy.CalculateConnectedComponents(nodeBaseProxy.Id, delegate (Dictionary<string, List<GalveNo.API.CodeModel.NodeBaseProxy>> clusters) {
                ClusterGrid clusterGrid = new ClusterGrid(clusters);
                CohesionContent.Child = clusterGrid;
            });
        }
    }
}
