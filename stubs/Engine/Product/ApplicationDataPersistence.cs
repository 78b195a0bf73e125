// Stand-in for the engine's application data location (NDepend.Product.Persistence): the folder
// where the product keeps its per-user data.
using System;
using NDepend.Path;

namespace NDepend.Product.Persistence
{
    public static class ApplicationDataPersistence
    {
        /// <summary>The XDepend folder under the user's local application data.</summary>
        public static IAbsoluteDirectoryPath ApplicationDataFolder =>
            System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "XDepend").ToAbsoluteDirectoryPath();
    }
}
