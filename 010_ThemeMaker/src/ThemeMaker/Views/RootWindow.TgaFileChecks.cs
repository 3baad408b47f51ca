/*
 * Checks the TGA image paths typed into this window's text boxes before a theme is saved. It looks
 * for duplicate file names among the slots in use, for files that do not exist, and for files
 * whose size and format do not fit their slot. The theme-aware checks read the shared theme object
 * to learn which background, icon-base and folder options are active; the other checks read every
 * path box regardless of those options. The label-driven checks show or hide a warning label for
 * each slot, while the errStr variants stop at the first problem and hand back a resource message.
 * CheckCorrectTgaSize reports one file's format mismatch in a message box.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Interop;
using System.Security.Cryptography;
using Common;

namespace ThemeMaker.Views {
    /// <summary>
    /// メインウィンドウ
    /// </summary>
    public partial class RootWindow : Window {

        #region テーマ設定関連の欠損チェック

        // これはテーマ未保存の状態で呼ばれる。
        // 使用しているTGAの同名（ファイル名が同じ）があるかのチェック
        public bool CheckConflictSelectedTGAFileName() {
            // Walks only the image slots the current theme uses and passes each path's text to the
            // string overload. The result starts true and turns false once any slot's check
            // returns false, but the remaining active slots are still passed on, so every call is
            // made.
            bool retIsAllExistFile = true;

            // 各TGAファイルパスの重複チェック
            if (theme.isUseUpBgWallpaperPanorama()) {
                // Upper-screen wallpaper is panorama or fixed size. Because of the else-if, the
                // panorama predicate is tested first and at most one of the two paths is checked.
                if (textBox_UpBGPanoramaSizeImageFilePath != null) {
                    // A null text box is skipped, which leaves the result unchanged for that slot.
                    if (!CheckConflictSelectedTGAFileName(textBox_UpBGPanoramaSizeImageFilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
            } else if (theme.isUseUpBgWallpaperFix()) {
                if (textBox_UpBGFixSizeImageFilePath != null) {
                    if (!CheckConflictSelectedTGAFileName(textBox_UpBGFixSizeImageFilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
            }

            // The banner pattern images are tested independently of the wallpaper branch above, so
            // pattern settings can add one or two more paths to the same call.
            if (theme.isUseUpBgPattern()) {
                if (textBox_BannerBgImage1FilePath != null) {
                    if (!CheckConflictSelectedTGAFileName(textBox_BannerBgImage1FilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
            }

            // The second pattern image is included only when its own predicate is true, separately
            // from the first.
            if (theme.isUseUpBgPatternUse2()) {
                if (textBox_BannerBgImage2FilePath != null) {
                    if (!CheckConflictSelectedTGAFileName(textBox_BannerBgImage2FilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
            }

            // The lower screen has three wallpaper kinds tested in the order panorama, parapara,
            // fixed. The first predicate that is true picks the single path that is checked.
            if (theme.isUseDownBgWallpaperPanorama()) {
                if (textBox_DownBGImageFilePath != null) {
                    if (!CheckConflictSelectedTGAFileName(textBox_DownBGImageFilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
            } else if (theme.isUseDownBgWallpaperParapara()) {
                if (textBox_DownBGParaparaSizeImageFilePath != null) {
                    if (!CheckConflictSelectedTGAFileName(textBox_DownBGParaparaSizeImageFilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
            } else if (theme.isUseDownBgWallpaperFix()) {
                if (textBox_DownBGFixSizeImageFilePath != null) {
                    if (!CheckConflictSelectedTGAFileName(textBox_DownBGFixSizeImageFilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
            }

            // Icon base and folder images come in pairs. When the image type is selected both
            // paths are checked; when another type is selected neither is.
            if (theme.IconBaseType == eIconBaseType.Image) {
                if (textBox_IconBaseNormalImageFilePath != null) {
                    if (!CheckConflictSelectedTGAFileName(textBox_IconBaseNormalImageFilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
                if (textBox_IconBaseSmallImageFilePath != null) {
                    if (!CheckConflictSelectedTGAFileName(textBox_IconBaseSmallImageFilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
            }
            if (theme.FolderType == eFolderType.Image) {
                if (textBox_FolderCloseImageFilePath != null) {
                    if (!CheckConflictSelectedTGAFileName(textBox_FolderCloseImageFilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
                if (textBox_FolderOpenImageFilePath != null) {
                    if (!CheckConflictSelectedTGAFileName(textBox_FolderOpenImageFilePath.Text)) {
                        retIsAllExistFile = false;
                    }
                }
            }
            // An empty theme with no image options selected returns true, because no check was
            // made that could clear the flag.
            return retIsAllExistFile;
        }
        /// <summary>
        /// Counts the in-use slots whose path has the same file name part as fileName, with the
        /// directory dropped, and reports a conflict when that count exceeds one. The argument is
        /// normally one of those slots' own paths, so it matches itself once and one more match is
        /// needed. Example: fileName C:\a\bg.tga, upper panorama C:\a\bg.tga and icon base normal
        /// D:\b\bg.tga give count 2, so the result is true. The == comparison is ordinal and
        /// case-sensitive, so bg.tga and BG.tga do not collide.
        /// </summary>
        private bool IsConflictSelectedTGAFileName(string fileName) {
            int count = 0;
            // GetFileName keeps only the text after the last directory separator, so files with
            // the same name in different folders still count as the same.
            string tgaFileName = System.IO.Path.GetFileName(fileName);

            // Every wallpaper kind gets its own if here rather than an else-if chain, so each size
            // predicate that is true adds its slot. A slot with empty text is skipped and never
            // adds to the count.
            if (theme.isUseUpBgWallpaperPanorama() && textBox_UpBGPanoramaSizeImageFilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_UpBGPanoramaSizeImageFilePath.Text)) {
                count++;
            }

            if (theme.isUseUpBgWallpaperFix() && textBox_UpBGFixSizeImageFilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_UpBGFixSizeImageFilePath.Text)) {
                count++;
            }

            // The two banner pattern slots are counted independently of the wallpaper slots, as in
            // the caller above.
            if (theme.isUseUpBgPattern() && textBox_BannerBgImage1FilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_BannerBgImage1FilePath.Text)) {
                count++;
            }

            if (theme.isUseUpBgPatternUse2() && textBox_BannerBgImage2FilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_BannerBgImage2FilePath.Text)) {
                count++;
            }

            if (theme.isUseDownBgWallpaperPanorama() && textBox_DownBGImageFilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_DownBGImageFilePath.Text)) {
                count++;
            }

            if (theme.isUseDownBgWallpaperParapara() && textBox_DownBGParaparaSizeImageFilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_DownBGParaparaSizeImageFilePath.Text)) {
                count++;
            }

            if (theme.isUseDownBgWallpaperFix() && textBox_DownBGFixSizeImageFilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_DownBGFixSizeImageFilePath.Text)) {
                count++;
            }

            // Icon base slots are counted only while the icon base type is Image, and then both
            // the normal and the small path take part.
            if (theme.IconBaseType == eIconBaseType.Image) {
                if (textBox_IconBaseNormalImageFilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_IconBaseNormalImageFilePath.Text)) {
                    count++;
                }
                if (textBox_IconBaseSmallImageFilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_IconBaseSmallImageFilePath.Text)) {
                    count++;
                }
            }
            // Folder slots follow the same rule under the folder type, so a close and an open
            // image with the same name count as a conflict.
            if (theme.FolderType == eFolderType.Image) {
                if (textBox_FolderCloseImageFilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_FolderCloseImageFilePath.Text)) {
                    count++;
                }
                if (textBox_FolderOpenImageFilePath.Text != "" && tgaFileName == System.IO.Path.GetFileName(this.textBox_FolderOpenImageFilePath.Text)) {
                    count++;
                }
            }
            // A count of zero or one means no other active slot shares the name.
            if (count > 1) {
                return true;
            }
            return false;
        }

        // これはテーマ未保存の状態で呼ばれる。
        // 使用しているTGAの存在チェック
        public bool CheckExistTGAFileName() {
            // Checks every path text box, including the shop icon, whatever theme options are
            // active. For each one it shows or hides the matching not-found label. It does not
            // stop at the first missing file, so after one call every label reflects the current
            // text.
            bool retIsAllExistFile = true;

            // 各TGAファイルパスの存在チェック
            if (textBox_IconFilePath != null) {
                // An empty path is not an error here: its warning is hidden and the result stays
                // true.
                if (textBox_IconFilePath.Text != "") {
                    // When Util.IsExistFile returns false, the label is shown and the overall
                    // result becomes false.
                    if (!Util.IsExistFile(this.textBox_IconFilePath.Text)) {
                        label_ShopIconImageNotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        // The label is collapsed once the file is found again, so a stale warning
                        // clears on the next call.
                        label_ShopIconImageNotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_ShopIconImageNotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            // Each following block repeats the same three outcomes for its own text box and label
            // pair: empty hides the label, missing shows it, found hides it. A null text box is
            // skipped, and its label is left as it was.
            if (textBox_UpBGFixSizeImageFilePath != null) {
                if (textBox_UpBGFixSizeImageFilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_UpBGFixSizeImageFilePath.Text)) {
                        label_UpBGFixSizeImageNotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_UpBGFixSizeImageNotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_UpBGFixSizeImageNotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            if (textBox_UpBGPanoramaSizeImageFilePath != null) {
                if (textBox_UpBGPanoramaSizeImageFilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_UpBGPanoramaSizeImageFilePath.Text)) {
                        label_UpBGPanoramaSizeImageNotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_UpBGPanoramaSizeImageNotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_UpBGPanoramaSizeImageNotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            if (textBox_BannerBgImage1FilePath != null) {
                if (textBox_BannerBgImage1FilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_BannerBgImage1FilePath.Text)) {
                        label_BannerBgImage1NotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_BannerBgImage1NotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_BannerBgImage1NotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            if (textBox_BannerBgImage2FilePath != null) {
                if (textBox_BannerBgImage2FilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_BannerBgImage2FilePath.Text)) {
                        label_BannerBgImage2NotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_BannerBgImage2NotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_BannerBgImage2NotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            if (textBox_DownBGFixSizeImageFilePath != null) {
                if (textBox_DownBGFixSizeImageFilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_DownBGFixSizeImageFilePath.Text)) {
                        label_DownBGFixSizeImageNotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_DownBGFixSizeImageNotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_DownBGFixSizeImageNotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            if (textBox_DownBGImageFilePath != null) {
                if (textBox_DownBGImageFilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_DownBGImageFilePath.Text)) {
                        label_DownBGImageNotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_DownBGImageNotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_DownBGImageNotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            if (textBox_DownBGParaparaSizeImageFilePath != null) {
                if (textBox_DownBGParaparaSizeImageFilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_DownBGParaparaSizeImageFilePath.Text)) {
                        label_DownBGParaparaSizeImageNotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_DownBGParaparaSizeImageNotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_DownBGParaparaSizeImageNotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            if (textBox_IconBaseNormalImageFilePath != null) {
                if (textBox_IconBaseNormalImageFilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_IconBaseNormalImageFilePath.Text)) {
                        label_IconBaseNormalImageNotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_IconBaseNormalImageNotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_IconBaseNormalImageNotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            if (textBox_IconBaseSmallImageFilePath != null) {
                if (textBox_IconBaseSmallImageFilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_IconBaseSmallImageFilePath.Text)) {
                        label_IconBaseSmallImageNotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_IconBaseSmallImageNotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_IconBaseSmallImageNotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            if (textBox_FolderCloseImageFilePath != null) {
                if (textBox_FolderCloseImageFilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_FolderCloseImageFilePath.Text)) {
                        label_FolderCloseImageNotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_FolderCloseImageNotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_FolderCloseImageNotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            if (textBox_FolderOpenImageFilePath != null) {
                if (textBox_FolderOpenImageFilePath.Text != "") {
                    if (!Util.IsExistFile(this.textBox_FolderOpenImageFilePath.Text)) {
                        label_FolderOpenImageNotFoundWarning.Visibility = Visibility.Visible;
                        retIsAllExistFile = false;
                    } else {
                        label_FolderOpenImageNotFoundWarning.Visibility = Visibility.Collapsed;
                    }
                } else {
                    label_FolderOpenImageNotFoundWarning.Visibility = Visibility.Collapsed;
                }
            }

            // True only when every non-empty path names a file that Util.IsExistFile reports as
            // existing.
            return retIsAllExistFile;
        }

        /// <summary>
        /// Runs Common.TgaChecker.check on each path that is non-empty and exists, passing the
        /// TgaType that belongs to its slot, and shows or hides that slot's format warning label.
        /// Paths that are empty or missing are skipped and their format label is left as it was;
        /// their state is shown only by the not-found labels. Like the existence check, it covers
        /// every slot regardless of theme options and does not stop at the first failure.
        /// </summary>
        private bool CheckFormatTGAFileName() {
            bool retIsAllFormatCorrect = true;

            // 各TGAファイルパスの存在、フォーマットチェック
            if (textBox_IconFilePath != null) {
                // The existence test sits inside the && chain, so the checker is called only on a
                // non-empty path that Util.IsExistFile reports as existing.
                if (textBox_IconFilePath.Text != "" && Util.IsExistFile(textBox_IconFilePath.Text)) {
                    // The TgaType selects the expectation the file is checked against, such as the
                    // width, height and format reported in result.expected. The shop icon uses
                    // ShopIcon.
                    var ret = Common.TgaChecker.check(this.textBox_IconFilePath.Text, Common.TgaType.ShopIcon);
                    // A failure shows the label and clears the result, but checking continues with
                    // the next slot.
                    if (ret.isFailure()) {
                        label_ShopIconImageFormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    }
                    else {
                        label_ShopIconImageFormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            if (textBox_UpBGFixSizeImageFilePath != null) {
                if (textBox_UpBGFixSizeImageFilePath.Text != "" && Util.IsExistFile(textBox_UpBGFixSizeImageFilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_UpBGFixSizeImageFilePath.Text, Common.TgaType.UpBgImage_Fixed);
                    if (ret.isFailure()) {
                        label_UpBGFixSizeImageFormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    }
                    else {
                        label_UpBGFixSizeImageFormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // The upper panorama slot is checked as UpBgImage_Slide. The lower panorama box,
            // textBox_DownBGImageFilePath, is likewise checked as DownBgImage_Slide further down.
            if (textBox_UpBGPanoramaSizeImageFilePath != null) {
                if (textBox_UpBGPanoramaSizeImageFilePath.Text != "" && Util.IsExistFile(textBox_UpBGPanoramaSizeImageFilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_UpBGPanoramaSizeImageFilePath.Text, Common.TgaType.UpBgImage_Slide);
                    if (ret.isFailure()) {
                        label_UpBGPanoramaSizeImageFormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    }
                    else {
                        label_UpBGPanoramaSizeImageFormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // Both banner pattern images are checked as UpBgImage_Small, so they are held to the
            // same expectation.
            if (textBox_BannerBgImage1FilePath != null) {
                if (textBox_BannerBgImage1FilePath.Text != "" && Util.IsExistFile(textBox_BannerBgImage1FilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_BannerBgImage1FilePath.Text, Common.TgaType.UpBgImage_Small);
                    if (ret.isFailure()) {
                        label_BannerBgImage1FormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    }
                    else {
                        label_BannerBgImage1FormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            if (textBox_BannerBgImage2FilePath != null) {
                if (textBox_BannerBgImage2FilePath.Text != "" && Util.IsExistFile(textBox_BannerBgImage2FilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_BannerBgImage2FilePath.Text, Common.TgaType.UpBgImage_Small);
                    if (ret.isFailure()) {
                        label_BannerBgImage2FormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    } else {
                        label_BannerBgImage2FormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // Each lower-screen slot (fixed, panorama and parapara) passes its own DownBgImage
            // type.
            if (textBox_DownBGFixSizeImageFilePath != null) {
                if (textBox_DownBGFixSizeImageFilePath.Text != "" && Util.IsExistFile(textBox_DownBGFixSizeImageFilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_DownBGFixSizeImageFilePath.Text, Common.TgaType.DownBgImage_Fixed);
                    if (ret.isFailure()) {
                        label_DownBGFixSizeImageFormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    } else {
                        label_DownBGFixSizeImageFormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            if (textBox_DownBGImageFilePath != null) {
                if (textBox_DownBGImageFilePath.Text != "" && Util.IsExistFile(textBox_DownBGImageFilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_DownBGImageFilePath.Text, Common.TgaType.DownBgImage_Slide);
                    if (ret.isFailure()) {
                        label_DownBGImageFormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    } else {
                        label_DownBGImageFormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            if (textBox_DownBGParaparaSizeImageFilePath != null) {
                if (textBox_DownBGParaparaSizeImageFilePath.Text != "" && Util.IsExistFile(textBox_DownBGParaparaSizeImageFilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_DownBGParaparaSizeImageFilePath.Text, Common.TgaType.DownBgImage_Parapara);
                    if (ret.isFailure()) {
                        label_DownBGParaparaSizeImageFormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    } else {
                        label_DownBGParaparaSizeImageFormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // The normal icon base image is checked as IconBaseImage_Big and the small one as
            // IconBaseImage_Small.
            if (textBox_IconBaseNormalImageFilePath != null) {
                if (textBox_IconBaseNormalImageFilePath.Text != "" && Util.IsExistFile(textBox_IconBaseNormalImageFilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_IconBaseNormalImageFilePath.Text, Common.TgaType.IconBaseImage_Big);
                    if (ret.isFailure()) {
                        label_IconBaseNormalImageFormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    } else {
                        label_IconBaseNormalImageFormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            if (textBox_IconBaseSmallImageFilePath != null) {
                if (textBox_IconBaseSmallImageFilePath.Text != "" && Util.IsExistFile(textBox_IconBaseSmallImageFilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_IconBaseSmallImageFilePath.Text, Common.TgaType.IconBaseImage_Small);
                    if (ret.isFailure()) {
                        label_IconBaseSmallImageFormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    } else {
                        label_IconBaseSmallImageFormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // The folder close and open images each pass their own TgaType, so the two are not
            // interchangeable.
            if (textBox_FolderCloseImageFilePath != null) {
                if (textBox_FolderCloseImageFilePath.Text != "" && Util.IsExistFile(textBox_FolderCloseImageFilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_FolderCloseImageFilePath.Text, Common.TgaType.FolderCloseImage);
                    if (ret.isFailure()) {
                        label_FolderCloseImageFormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    } else {
                        label_FolderCloseImageFormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            if (textBox_FolderOpenImageFilePath != null) {
                if (textBox_FolderOpenImageFilePath.Text != "" && Util.IsExistFile(textBox_FolderOpenImageFilePath.Text)) {
                    var ret = Common.TgaChecker.check(this.textBox_FolderOpenImageFilePath.Text, Common.TgaType.FolderOpenImage);
                    if (ret.isFailure()) {
                        label_FolderOpenImageFormatWarning.Visibility = Visibility.Visible;
                        retIsAllFormatCorrect = false;
                    } else {
                        label_FolderOpenImageFormatWarning.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // True only when every file that was checked passed. A window with all paths empty
            // returns true.
            return retIsAllFormatCorrect;
        }

        // これはテーマ未保存の状態で呼ばれる。
        // 使用しているTGAの存在チェック
        public bool CheckAllTgaExist(ref string errStr) {

            // 各TGAファイルパスの存在チェック
            if (textBox_IconFilePath.Text != "") {
                // Checks the same twelve path boxes in a fixed order and returns false at the
                // first non-empty path whose file Util.IsExistFile reports as missing. It sets
                // errStr to that slot's resource message and checks no later slots. Empty paths
                // are skipped, theme options are not consulted and no labels change. On success
                // errStr is left as it was passed in.
                if (!Util.IsExistFile(this.textBox_IconFilePath.Text)) {
                    // errStr is passed by ref, so the caller receives the message text. Because
                    // only the first missing file is reported, the order of these blocks decides
                    // which message appears.
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_ShopIcon_NoImage;
                    return false;
                }
            }

            // Example: with an empty shop icon path and a missing upper panorama file, the method
            // returns here with the panorama message, even if later slots are also missing.
            if (textBox_UpBGPanoramaSizeImageFilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_UpBGPanoramaSizeImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGUp_NoImage_Panorama;
                    return false;
                }
            }

            if (textBox_UpBGFixSizeImageFilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_UpBGFixSizeImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGUp_NoImage_Fix;
                    return false;
                }
            }

            if (textBox_BannerBgImage1FilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_BannerBgImage1FilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGUp_NoImage_Pattern1;
                    return false;
                }
            }

            if (textBox_BannerBgImage2FilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_BannerBgImage2FilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGUp_NoImage_Pattern2;
                    return false;
                }
            }

            if (textBox_DownBGImageFilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_DownBGImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGDown_NoImage_Panorama;
                    return false;
                }
            }

            if (textBox_DownBGParaparaSizeImageFilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_DownBGParaparaSizeImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGDown_NoImage_Parapara;
                    return false;
                }
            }

            if (textBox_DownBGFixSizeImageFilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_DownBGFixSizeImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGDown_NoImage_Fix;
                    return false;
                }
            }

            if (textBox_IconBaseNormalImageFilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_IconBaseNormalImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_IconBase_NoImage_Normal;
                    return false;
                }
            }

            if (textBox_IconBaseSmallImageFilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_IconBaseSmallImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_IconBase_NoImage_Small;
                    return false;
                }
            }

            if (textBox_FolderCloseImageFilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_FolderCloseImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_Folder_NoImage_Normal;
                    return false;
                }
            }

            if (textBox_FolderOpenImageFilePath.Text != "") {
                if (!Util.IsExistFile(this.textBox_FolderOpenImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_Folder_NoImage_Open;
                    return false;
                }
            }

            // Reached only when no non-empty path is missing.
            return true;
        }
        // これはテーマ未保存の状態で呼ばれる。
        // 選択されたファイルの存在チェック
        public bool CheckAllSelectedTgaExist(ref string errStr) {

            // Checks only the files that the theme's selected options require, stopping at the
            // first problem and setting errStr. Unlike CheckAllTgaExist, it does not skip empty
            // paths: they go straight to Util.IsExistFile. The shop icon is not checked here.
            if (theme.UpBgType == eUpBgImageType.Wallpaper) {
                // A wallpaper with no size chosen is reported as its own error, before any file is
                // looked at.
                if (theme.UpBgImageSizeType == eBgImageSizeType.None) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGUp_SetSize;
                    return false;
                }

                // Only the path for the chosen size is tested; the other size box for this screen
                // is ignored.
                if (theme.UpBgImageSizeType == eBgImageSizeType.Panorama) {
                    if (!Util.IsExistFile(this.textBox_UpBGPanoramaSizeImageFilePath.Text)) {
                        errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGUp_NoImage_Panorama;
                        return false;
                    }
                } else if (theme.UpBgImageSizeType == eBgImageSizeType.Fix) {
                    if (!Util.IsExistFile(this.textBox_UpBGFixSizeImageFilePath.Text)) {
                        errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGUp_NoImage_Fix;
                        return false;
                    }
                }
            } else if (theme.UpBgType == eUpBgImageType.Pattern) {
                // Pattern mode always needs the first pattern image. Any UpBgType other than
                // Wallpaper or Pattern adds no check at all.
                if (!Util.IsExistFile(this.textBox_BannerBgImage1FilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGUp_NoImage_Pattern1;
                    return false;
                }
                // The second pattern image is required only when BannerBgUse2PatternImage is Use.
                if (theme.BannerBgUse2PatternImage == eCommonType.Use) {
                    if (!Util.IsExistFile(this.textBox_BannerBgImage2FilePath.Text)) {
                        errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGUp_NoImage_Pattern2;
                        return false;
                    }
                }
            }

            // The lower screen follows the same shape with three sizes. Panorama reads
            // textBox_DownBGImageFilePath, while parapara and fixed read their own boxes.
            if (theme.DownBgType == eDownBgImageType.Wallpaper) {
                // A wallpaper with no size chosen stops the check before any lower-screen file is
                // tested.
                if (theme.DownBgImageSizeType == eBgImageSizeType.None) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGDown_SetSize;
                    return false;
                }

                if (theme.DownBgImageSizeType == eBgImageSizeType.Panorama) {
                    if (!Util.IsExistFile(this.textBox_DownBGImageFilePath.Text)) {
                        errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGDown_NoImage_Panorama;
                        return false;
                    }
                } else if (theme.DownBgImageSizeType == eBgImageSizeType.Parapara) {
                    if (!Util.IsExistFile(this.textBox_DownBGParaparaSizeImageFilePath.Text)) {
                        errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGDown_NoImage_Parapara;
                        return false;
                    }
                } else if (theme.DownBgImageSizeType == eBgImageSizeType.Fix) {
                    if (!Util.IsExistFile(this.textBox_DownBGFixSizeImageFilePath.Text)) {
                        errStr = ThemeMaker.Properties.Resources.Dialog_Err_BGDown_NoImage_Fix;
                        return false;
                    }
                }
            }

            // An image icon base needs both files. The normal image is tested first, so its
            // message is the one reported when both are missing.
            if (theme.IconBaseType == eIconBaseType.Image) {
                if (!Util.IsExistFile(this.textBox_IconBaseNormalImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_IconBase_NoImage_Normal;
                    return false;
                }
                if (!Util.IsExistFile(this.textBox_IconBaseSmallImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_IconBase_NoImage_Small;
                    return false;
                }
            }

            // An image folder needs both files, and the close image is tested before the open one.
            if (theme.FolderType == eFolderType.Image) {
                if (!Util.IsExistFile(this.textBox_FolderCloseImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_Folder_NoImage_Normal;
                    return false;
                }
                if (!Util.IsExistFile(this.textBox_FolderOpenImageFilePath.Text)) {
                    errStr = ThemeMaker.Properties.Resources.Dialog_Err_Folder_NoImage_Open;
                    return false;
                }
            }

            // Every file needed by the selected options was found, and errStr is left unchanged.
            return true;
        }

        // これはテーマ未保存の状態で呼ばれる。
        // テクスチャファイルの正当性チェック
        private bool CheckCorrectTgaSize(string tgaFileName, TgaType tgaType) {
            // Checks one file against the expectation for tgaType. On failure it shows a message
            // box describing what was found next to what was expected, then returns false. On
            // success nothing is shown.
            var result = Common.TgaChecker.check(tgaFileName, tgaType);
            if (result.isFailure()) {
                // The message is built as: full path, blank line, the generic format error, blank
                // line, the file name followed by a colon, the actual width, height and format,
                // blank line, a heading, then the expected width, height and format.
                string errStr = "";
                errStr += tgaFileName;
                errStr += "\n";
                // Each part starts with a newline, so the lines keep this order in the dialog.
                errStr += "\n" + ThemeMaker.Properties.Resources.Dialog_Err_Format;
                errStr += "\n";
                errStr += "\n" + System.IO.Path.GetFileName(tgaFileName) + " :";
                // result.real holds the values found for the file, and
                // Common.Util.TgaFormat2String turns its format into text for display.
                errStr += "\n" + ThemeMaker.Properties.Resources.Dialog_Err_Format_Parts_Width + result.real.width;
                errStr += "\n" + ThemeMaker.Properties.Resources.Dialog_Err_Format_Parts_Height + result.real.height;
                errStr += "\n" + ThemeMaker.Properties.Resources.Dialog_Err_Format_Parts_Format + Common.Util.TgaFormat2String(result.real.format);
                errStr += "\n";
                errStr += "\n" + ThemeMaker.Properties.Resources.Dialog_Err_Format_Parts_Original;
                // result.expected holds the values required for tgaType. It uses the same width,
                // height and format prefixes, so the two blocks can be compared line by line.
                errStr += "\n" + ThemeMaker.Properties.Resources.Dialog_Err_Format_Parts_Width + result.expected.width;
                errStr += "\n" + ThemeMaker.Properties.Resources.Dialog_Err_Format_Parts_Height + result.expected.height;
                errStr += "\n" + ThemeMaker.Properties.Resources.Dialog_Err_Format_Parts_Format + Common.Util.TgaFormat2String(result.expected.format);

                // With this window as owner, MessageBox.Show blocks until the user closes the
                // dialog, so false is returned only after it has been dismissed.
                MessageBox.Show(this, errStr, ThemeMaker.Properties.Resources.Dialog_Err_Header);

                return false;
            }
            // A passing check returns true without showing anything.
            return true;
        }
        #endregion
    }
}
