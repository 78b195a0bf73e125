/*
 * Pairs a list of source paths with a list of jar paths. Both lists start empty and can be
 * replaced whole through their setters.
 */
using System;
using System.Collections.Generic;

namespace GalroRix.Platform.Java.ComponentFile
{
  public class ProjectInfo
  {
    private List<String> sources = new List<String>();

    public List<String> Sources
    {
      get { return sources; }
      set { sources = value; }
    }
    private List<String> jars = new List<String>();

    public List<String> Jars
    {
      get { return jars; }
      set { jars = value; }
    }
  }

}
