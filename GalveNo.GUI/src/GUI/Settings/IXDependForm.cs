/*
 * Internal contract for forms: one asynchronous method that returns a Task.
 */
using System.Threading.Tasks;

namespace GalveNo.GUI.Settings;

internal interface IXDependForm
{
    Task CheckDataSaved();
}
