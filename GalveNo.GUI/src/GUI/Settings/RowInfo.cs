/*
 * Bindable row model for a settings list that holds a name, icon and configuration choices, and
 * derives display text and project-type flags from the name. Setting Name raises change
 * notifications for both Name and FileName, so bound views refresh the derived display text along
 * with the name.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using Avalonia.Media.Imaging;
using GalveNo.API.Analysis;
using GalveNo.CodeModel;

namespace GalveNo.GUI.Settings
{
    public class RowInfo : INotifyPropertyChanged
    {
        // 名称
        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged();
                // FileName has no setter, so this extra notification is how bindings learn its
                // value changed.
                OnPropertyChanged(nameof(FileName)); // 🔥 名字改变时，文件名也要刷新
            }
        }

        // 🔥 显示名称：C++ 时只显示文件名（无路径），否则去掉 "Directory:" 前缀
        public string FileName
        {
            get
            {
                // The language is read from the application singleton on every get; under C++
                // "src/app/b.sln" shows as "b.sln", otherwise "Directory:src" shows as "src".
                if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.Cpp)
                    return Path.GetFileName(Name);
                else
                {
                    return Name.Replace("Directory:", "");
                }
            }
        }

        // 图标
        public Bitmap Icon { get; set; }

        // 配置
        public string SelectedConfiguration { get; set; }

        public ObservableCollection<string> Configurations { get; set; }
            = new ObservableCollection<string>();

        // ==============================
        // UI 判断属性（XAML 绑定用）
        // ==============================
        public bool IsVSProject => string.Equals(Path.GetExtension(Name), ".slnx", StringComparison.OrdinalIgnoreCase) ||
                                   string.Equals(Path.GetExtension(Name), ".sln", StringComparison.OrdinalIgnoreCase) ||
                                   string.Equals(Path.GetExtension(Name), ".vcproj", StringComparison.OrdinalIgnoreCase) ||
                                   string.Equals(Path.GetExtension(Name), ".vcxproj", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Extension matching ignores case, so "A.SLN" qualifies; every name matching here also
        /// matches IsVSProject.
        /// </summary>
        public bool IsSolution => string.Equals(Path.GetExtension(Name), ".sln", StringComparison.OrdinalIgnoreCase) ||
                                  string.Equals(Path.GetExtension(Name), ".slnx", StringComparison.OrdinalIgnoreCase);


        // 通知
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the Name setter raises "Name"
        /// without passing it.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
