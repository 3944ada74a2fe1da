/*
 * Saves and loads the whole workspace as a zip archive. Export has Workspace.SaveAll write into a
 * data subfolder of a fresh temp folder, adds a JSON metadata file holding the table count and
 * active index, then zips that folder. Import extracts to another temp folder, calls LoadAll and
 * restores the active index from the metadata. Both run the file work on a thread-pool task and
 * hand a bool to a callback; the dialog-driven methods add a status entry, show a message and
 * record the archive path in AppConstants.UserDataPath on success.
 */
using QuanoVan.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Windows.Forms;
using static App.Panels.StatusIndicator;
using Lib;
using Support;
using App.Panels;

namespace App.Backup
{
    internal class BackupManager
    {
        /// <summary>
        /// Optional callback; it stays null with the parameterless constructor, so every invoke is
        /// null-conditional.
        /// </summary>
        private Action onChanged;

        public BackupManager()
        {

        }

        public BackupManager(Action changed)
        {
            onChanged = changed;
        }
    
        /// <summary>
        /// Reports failure as false rather than throwing: any exception from creating folders,
        /// saving, writing metadata or zipping is caught.
        /// </summary>
        public bool TryExportArchive(string archivePath)
        {
            try
            {
                // A randomly generated name gives each export its own temp folder.
                string tempDir = Path.Combine(Path.GetTempPath(), RandomName.Generate(10));
                Directory.CreateDirectory(tempDir);
                string dataDir = Path.Combine(tempDir, Strings.die());
                Directory.CreateDirectory(dataDir);

                Workspace workspace = Workspace.GetInstance();
                if (!workspace.SaveAll(dataDir))
                {
                    return false;
                }
                Dictionary<string, object> meta = new Dictionary<string, object>();
                meta[Strings.dif()] = workspace.TableCount();
                meta[Strings.dig()] = workspace.ActiveIndex();
                // The metadata file sits beside the data folder at the archive root, which is
                // where import reads it from.
                File.WriteAllText(Path.Combine(tempDir, Strings.dih()), JsonConvert.SerializeObject(meta));

                // ZipFile.CreateFromDirectory throws if the destination file already exists, so an
                // old archive is removed first.
                if (File.Exists(archivePath))
                {
                    File.Delete(archivePath);
                }
                // CreateFromDirectory stores the folder's contents, not the folder itself, so the
                // data folder and metadata file become top-level entries.
                ZipFile.CreateFromDirectory(tempDir, archivePath);
                Directory.Delete(tempDir, true);
                return true;
            } 
            catch { return false; }
        }

        /// <summary>
        /// When called from the UI thread, execution after the await resumes on that thread's
        /// context, so onCompleted can touch controls.
        /// </summary>
        public async Task ExportArchiveAsync(string archivePath, Action<bool> onCompleted)
        {
            bool result = await Task.Run(() =>
                TryExportArchive(archivePath)
            );
            onCompleted?.Invoke(
                result
            );
        }
    
        public void SaveCurrentArchive()
        {
            string currentPath = AppConstants.UserDataPath;
            string extension = Strings.czo();
            // The stored path is reused only when it exists and carries the archive extension; for
            // example, a path to a deleted file falls through to the save dialog.
            if (File.Exists(currentPath) && currentPath.EndsWith(extension))
            {
                SaveArchiveTo(currentPath);
            }
            else
            {
                SaveArchiveAs();
            }
        }
    
        public void SaveArchiveAs()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = Strings.dii();
            string extension = Strings.czo();
            dialog.Filter = AppConstants.BaseUrl + Strings.dij() + extension + Strings.dik() + extension;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = dialog.FileName;
                // A name typed without the extension gets it appended, so later SaveCurrentArchive
                // calls pass the extension check.
                if (!fileName.EndsWith(extension))
                {
                    fileName += extension;
                }
                SaveArchiveTo(fileName);
            }
            else
            {
                // A cancelled dialog still raises onChanged, just as a finished save does.
                onChanged?.Invoke();
            }
        }
    
        public void SaveArchiveTo(string archivePath)
        {
            // The returned id is kept so the completion callback can remove this same status
            // entry.
            string progressId = Instance().AddEntry(Strings.dil(), Resources.save, ItemAlignment.Center, null);
            ExportArchiveAsync(archivePath, saved =>
            {
                Instance().RemoveEntry(progressId);
                if (saved)
                {
                    // The saved path becomes the current archive, so the next SaveCurrentArchive
                    // overwrites it without prompting.
                    AppConstants.UserDataPath = archivePath;
                    MessageBoxes.ShowInfo(Strings.dil(), Strings.dqg(), null);
                } 
                else
                {
                    ControlFactory.ShowMessage(Strings.dqh(), Strings.dil(), Strings.crv(), null, null);
                }
                onChanged?.Invoke();
            });
        }
    
        public void OpenArchive()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = Strings.dim() + AppConstants.BaseUrl + Strings.din();
            string extension = Strings.czo();
            dialog.Filter = AppConstants.BaseUrl + Strings.dij() + extension + Strings.dik() + extension;
            string displayName = Strings.dio();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = dialog.FileName;
                // Re-opening the current archive is refused with a message; onChanged is not
                // raised on this branch or when the dialog is cancelled.
                if (fileName.Equals(AppConstants.UserDataPath))
                {
                    ControlFactory.ShowMessage(Strings.dip(), displayName, Strings.crv(), null, null);
                } else
                {
                    ImportArchiveAsync(fileName, true, opened =>
                    {
                        if (opened)
                        {
                            DataSheetPanel.GetInstance().RefreshTabs();
                        } 
                        else
                        {
                            ControlFactory.ShowMessage(Strings.dqi(), displayName, Strings.crv(), null, null);
                        }
                        onChanged?.Invoke();
                    });
                }
            }
        }

        /// <summary>
        /// Extracts into a new, empty temp folder, which ExtractToDirectory accepts as a target.
        /// </summary>
        public async Task ImportArchiveAsync(string archivePath, bool showProgress, Action<bool> onCompleted)
        {
            string extractDir = Path.Combine(Path.GetTempPath(), RandomName.Generate(10));
            Directory.CreateDirectory(extractDir);
            // Placeholder id when no status entry is shown; it is only passed to RemoveEntry when
            // showProgress is true.
            string progressId = Strings.crv();
            if (showProgress)
            {
                progressId = Instance().AddEntry(Strings.dqj(), Resources.opened_folder, ItemAlignment.Center, null);
            }
            bool result = await Task.Run(() =>
            {
                try
                {
                    ZipFile.ExtractToDirectory(archivePath, extractDir);
                    string dataDir = Path.Combine(extractDir, Strings.die());
                    bool loaded = Workspace.GetInstance().LoadAll(dataDir);
                    // The active index is restored only when LoadAll succeeded.
                    if (!loaded)
                    {
                        return false;
                    }
                    // Only the active index is read back; the stored table count is not used here.
                    Dictionary<string, object> meta = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Path.Combine(extractDir, Strings.dih())));
                    Workspace.GetInstance().SetActiveIndex(Convert.ToInt32(meta[Strings.dig()]));

                    return true;
                }
                catch { return false; }
            });
            if (showProgress)
            {
                Instance().RemoveEntry(progressId);
                if (result)
                {
                    MessageBoxes.ShowInfo(Strings.dio(), Strings.dqk(), null);
                } 
                else
                {
                    ControlFactory.ShowMessage(Strings.dql(), Strings.dio(), Strings.crv(), null, null);
                }
            }
            // The temp folder is deleted once the outcome is known, after any messages were shown.
            Directory.Delete(extractDir, true);
            if (result)
            {
                // A successful import makes this archive the current one, so SaveCurrentArchive
                // will write back to it.
                AppConstants.UserDataPath = archivePath;
            }
            onCompleted?.Invoke(result);
        }
    }
}
