/*
 * Static registry that maps integer ids to TreemapControl instances. Registering an id again
 * replaces the earlier control, and unknown ids return null.
 */
using BrinoVel.View.Drawing;
using System.Collections.Generic;

namespace GalveNo.GUI.Components.Treemap
{
  internal class TreemapManager
  {
    private static Dictionary<int, TreemapControl> Treemaps = new Dictionary<int, TreemapControl>();
    static public void RegisterTreemapControl(int id , TreemapControl treemapView) 
    {
      Treemaps[id] = treemapView;
    }

    static public TreemapControl? GetTreemapControl(int id)
    {
      if(Treemaps.ContainsKey(id))
        return Treemaps[id];
      return null;
    }
  }
}
