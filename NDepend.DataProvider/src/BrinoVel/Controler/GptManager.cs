using BrinoVel.Controler;
using BrinoVel.Settings;
using GalveNo.Helpers;
using NDepend.CodeModel;
using NDepend.Helpers;
using NDepend.UI;
using System;
using System.Threading.Tasks;



namespace BrinoVel.Controler
{
  /// <summary>
  /// Sends fix and query requests to the AI service at the address of the AI settings (ai.xml)
  /// and returns its reply text unchanged.
  /// </summary>
  class GptManager
  {
    AISetting? m_Setttings = null;
    NDepend.UI.Base.KernelInterface.IKernel? m_Kernel = null;

    public GptManager(NDepend.UI.Base.KernelInterface.IKernel? kernel)
    {
      m_Kernel = kernel;
      m_Setttings = AISetting.Load(AISetting.FilePath);
    }

    public async Task<string> SubmitFixQuery(string context)
    {
      string outputResult = await WebHelper.TryDoPostJsonRequestAsync(m_Setttings.ServiceAddress + "/aifix",context);
      return outputResult;
    }

    public async Task<string> SubmitQuery(string context)
    {
      string outputResult = await WebHelper.TryDoPostJsonRequestAsync(m_Setttings.ServiceAddress + "/aiquery", context);
      return outputResult;
    }


  }
}
