/*
 * Drives the sound settings tab. Each custom sound slot gets a .wav path either from a file dialog
 * or from a dropped file. The Set…FilePath methods write the path to the slot's textbox and select
 * its custom radio button, then ask IsNeedSave_Sound whether any control now differs from
 * themeSound.mData; only then is theme.IsSoundSaved cleared and ChangeTitleAndWarning called.
 * Radio-button Checked handlers clear IsSoundSaved without comparing, while the checkbox and
 * slider handlers compare first. Default sounds play from embedded resources through mSoundPlayer
 * and custom ones through Mo.Wav.PlayWavFile. Button_BgmAutoVolume_Click measures the saved BGM
 * file's loudness to set its volume slider.
 */
namespace ThemeMaker.Views
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Shapes;



    #endregion

    /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow"]/*' />
    public partial class RootWindow : Window
    {
        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.BtnCancel_Drop"]/*' />
        void BtnCancel_Drop(object sender, DragEventArgs e)
        {
            // Only the first dropped path is used and the rest are ignored. A drop without a file
            // list gives null through the as-cast and is skipped.
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null)
            {
                var fileName = files[0];

                // Path.GetExtension keeps the dot and == is case-sensitive, so "a.wav" is accepted
                // while "a.WAV" is ignored without any message.
                if (System.IO.Path.GetExtension(fileName) == ".wav")
                {
                    SetBtnCancelFilePath(fileName);
                }
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_ScrollDefault_Checked"]/*' />
        void radioButton_ScrollDefault_Checked(object sender, RoutedEventArgs e)
        {
            // Marks the sound settings unsaved without comparing against themeSound, unlike the
            // Set…FilePath methods.
            theme.IsSoundSaved = false;
            this.ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Play_Scroll_Default"]/*' />
        void Play_Scroll_Default(object sender, RoutedEventArgs e)
        {
            // The default scroll sound comes from an embedded resource rather than a file path.
            var resource = Properties.Resources.SE_CTR_HOME_ICON_SCROLL;
            mSoundPlayer.Stream = resource;
            // Calling Stop before Play restarts the sound from the beginning if a previous preview
            // is still playing.
            mSoundPlayer.Stop();
            mSoundPlayer.Play();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_Scroll_Checked"]/*' />
        void radioButton_Scroll_Checked(object sender, RoutedEventArgs e)
        {
            theme.IsSoundSaved = false;
            this.ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Select_Scroll"]/*' />
        void Select_Scroll(object sender, RoutedEventArgs e)
        {
            // A null result means no file was chosen, and the current path is kept.
            string fileName = Mo.Common.SelectFile("Please Select Wave File", "*.wav");
            if (fileName != null)
            {
                SetScrollFilePath(fileName);
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Play_Scroll_Custom"]/*' />
        void Play_Scroll_Custom(object sender, RoutedEventArgs e)
        {
            Mo.Wav.PlayWavFile(textbox_Scroll.Text, Convert.ToDouble(ScrollVolume.Text) / 100);
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.SetScrollFilePath"]/*' />
        void SetScrollFilePath(string fileName)
        {
            // Textbox and radio button are both updated before the comparison, because
            // IsNeedSave_Sound reads their current values.
            textbox_Scroll.Text = fileName;
            radioButton_Scroll.IsChecked = true;
            // Choosing the path that is already saved, with nothing else changed, adds no unsaved
            // mark.
            if (this.IsNeedSave_Sound())
            {
                theme.IsSoundSaved = false;
                this.ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Scroll_PreviewDragOver"]/*' />
        void Scroll_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Setting Handled on the preview drag-over event stops later DragOver handling on this
            // route, so the Drop handler below decides what to accept.
            e.Handled = true;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Scroll_Drop"]/*' />
        void Scroll_Drop(object sender, DragEventArgs e)
        {
            // Same first-file and case-sensitive ".wav" rules as BtnCancel_Drop, routed to the
            // scroll slot.
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null)
            {
                var fileName = files[0];

                if (System.IO.Path.GetExtension(fileName) == ".wav")
                {
                    SetScrollFilePath(fileName);
                }
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_BtnAnim1Default_Checked"]/*' />
        void radioButton_BtnAnim1Default_Checked(object sender, RoutedEventArgs e)
        {
            // Both the default and custom Anim1 radio handlers mark the sound settings unsaved
            // without comparing first.
            theme.IsSoundSaved = false;
            this.ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_BtnAnim1_Checked"]/*' />
        void radioButton_BtnAnim1_Checked(object sender, RoutedEventArgs e)
        {
            theme.IsSoundSaved = false;
            this.ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Select_Anim1"]/*' />
        void Select_Anim1(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog returns null and leaves the Anim1 path unchanged.
            string fileName = Mo.Common.SelectFile("Please Select Wave File", "*.wav");
            if (fileName != null)
            {
                SetAnim1FilePath(fileName);
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Play_Anim1_Custom"]/*' />
        void Play_Anim1_Custom(object sender, RoutedEventArgs e)
        {
            // Same percentage conversion as Play_Scroll_Custom, using the Anim1 volume box;
            // non-numeric text throws.
            Mo.Wav.PlayWavFile(textbox_Anim1.Text, Convert.ToDouble(Anim1Volume.Text) / 100);
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.SetAnim1FilePath"]/*' />
        void SetAnim1FilePath(string fileName)
        {
            // Same order as SetScrollFilePath: update textbox and radio first, then compare
            // against the saved data.
            textbox_Anim1.Text = fileName;
            radioButton_BtnAnim1.IsChecked = true;
            if (this.IsNeedSave_Sound())
            {
                theme.IsSoundSaved = false;
                this.ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Anim1_PreviewDragOver"]/*' />
        void Anim1_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Marks the preview drag-over as handled, as for the scroll slot, so Anim1_Drop
            // decides what to accept.
            e.Handled = true;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Anim1_Drop"]/*' />
        void Anim1_Drop(object sender, DragEventArgs e)
        {
            // Only the first dropped file is used, and only with a lower-case ".wav" extension.
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null)
            {
                var fileName = files[0];

                if (System.IO.Path.GetExtension(fileName) == ".wav")
                {
                    SetAnim1FilePath(fileName);
                }
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_BtnAnim2Default_Checked"]/*' />
        void radioButton_BtnAnim2Default_Checked(object sender, RoutedEventArgs e)
        {
            // The Anim2 radio handlers also mark unsaved without comparing.
            theme.IsSoundSaved = false;
            this.ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_BtnAnim2_Checked"]/*' />
        void radioButton_BtnAnim2_Checked(object sender, RoutedEventArgs e)
        {
            theme.IsSoundSaved = false;
            this.ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Select_Anim2"]/*' />
        void Select_Anim2(object sender, RoutedEventArgs e)
        {
            // A null dialog result leaves the Anim2 path as it is.
            string fileName = Mo.Common.SelectFile("Please Select Wave File", "*.wav");
            if (fileName != null)
            {
                SetAnim2FilePath(fileName);
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Play_Anim2_Custom"]/*' />
        void Play_Anim2_Custom(object sender, RoutedEventArgs e)
        {
            // Volume percentage from Anim2Volume, divided by 100.
            Mo.Wav.PlayWavFile(textbox_Anim2.Text, Convert.ToDouble(Anim2Volume.Text) / 100);
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.SetAnim2FilePath"]/*' />
        void SetAnim2FilePath(string fileName)
        {
            // Textbox and radio are set before IsNeedSave_Sound reads them.
            textbox_Anim2.Text = fileName;
            radioButton_BtnAnim2.IsChecked = true;
            if (this.IsNeedSave_Sound())
            {
                theme.IsSoundSaved = false;
                this.ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Anim2_PreviewDragOver"]/*' />
        void Anim2_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Same drag-over handling as the other sound slots.
            e.Handled = true;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Anim2_Drop"]/*' />
        void Anim2_Drop(object sender, DragEventArgs e)
        {
            // First file only, lower-case ".wav" only, routed to the Anim2 slot.
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null)
            {
                var fileName = files[0];

                if (System.IO.Path.GetExtension(fileName) == ".wav")
                {
                    SetAnim2FilePath(fileName);
                }
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_BtnAnim3Default_Checked"]/*' />
        void radioButton_BtnAnim3Default_Checked(object sender, RoutedEventArgs e)
        {
            // The Anim3 radio handlers mark unsaved unconditionally, like the other slots.
            theme.IsSoundSaved = false;
            this.ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_BtnAnim3_Checked"]/*' />
        void radioButton_BtnAnim3_Checked(object sender, RoutedEventArgs e)
        {
            theme.IsSoundSaved = false;
            this.ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Select_Anim3"]/*' />
        void Select_Anim3(object sender, RoutedEventArgs e)
        {
            // A null dialog result keeps the current Anim3 path.
            string fileName = Mo.Common.SelectFile("Please Select Wave File", "*.wav");
            if (fileName != null)
            {
                SetAnim3FilePath(fileName);
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Play_Anim3_Custom"]/*' />
        void Play_Anim3_Custom(object sender, RoutedEventArgs e)
        {
            // Volume percentage from Anim3Volume, divided by 100; non-numeric text throws.
            Mo.Wav.PlayWavFile(textbox_Anim3.Text, Convert.ToDouble(Anim3Volume.Text) / 100);
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.SetAnim3FilePath"]/*' />
        void SetAnim3FilePath(string fileName)
        {
            // Same update-then-compare order as the other Set…FilePath methods.
            textbox_Anim3.Text = fileName;
            radioButton_BtnAnim3.IsChecked = true;
            if (this.IsNeedSave_Sound())
            {
                theme.IsSoundSaved = false;
                this.ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Anim3_PreviewDragOver"]/*' />
        void Anim3_PreviewDragOver(object sender, DragEventArgs e)
        {
            e.Handled = true;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Anim3_Drop"]/*' />
        void Anim3_Drop(object sender, DragEventArgs e)
        {
            // First file only, lower-case ".wav" only, routed to the Anim3 slot.
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null)
            {
                var fileName = files[0];

                if (System.IO.Path.GetExtension(fileName) == ".wav")
                {
                    SetAnim3FilePath(fileName);
                }
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_WakeupDefault_Checked"]/*' />
        void radioButton_WakeupDefault_Checked(object sender, RoutedEventArgs e)
        {
            // The Wakeup radio handlers mark unsaved without comparing.
            theme.IsSoundSaved = false;
            this.ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.radioButton_Wakeup_Checked"]/*' />
        void radioButton_Wakeup_Checked(object sender, RoutedEventArgs e)
        {
            theme.IsSoundSaved = false;
            this.ChangeTitleAndWarning();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Select_Wakeup"]/*' />
        void Select_Wakeup(object sender, RoutedEventArgs e)
        {
            // A null dialog result keeps the current Wakeup path.
            string fileName = Mo.Common.SelectFile("Please Select Wave File", "*.wav");
            if (fileName != null)
            {
                SetWakeupFilePath(fileName);
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Play_Wakeup_Custom"]/*' />
        void Play_Wakeup_Custom(object sender, RoutedEventArgs e)
        {
            // Volume percentage from WakeupVolume, divided by 100.
            Mo.Wav.PlayWavFile(textbox_Wakeup.Text, Convert.ToDouble(WakeupVolume.Text) / 100);
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.SetWakeupFilePath"]/*' />
        void SetWakeupFilePath(string fileName)
        {
            // Textbox and radio are set before the comparison reads them.
            textbox_Wakeup.Text = fileName;
            radioButton_Wakeup.IsChecked = true;
            if (this.IsNeedSave_Sound())
            {
                theme.IsSoundSaved = false;
                this.ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Wakeup_PreviewDragOver"]/*' />
        void Wakeup_PreviewDragOver(object sender, DragEventArgs e)
        {
            e.Handled = true;
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Wakeup_Drop"]/*' />
        void Wakeup_Drop(object sender, DragEventArgs e)
        {
            // First file only, lower-case ".wav" only, routed to the Wakeup slot.
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (files != null)
            {
                var fileName = files[0];

                if (System.IO.Path.GetExtension(fileName) == ".wav")
                {
                    SetWakeupFilePath(fileName);
                }
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.slider_Sound_LostFocus"]/*' />
        void slider_Sound_LostFocus(object sender, RoutedEventArgs e)
        {
            // Compares before marking, so leaving a slider at its saved value adds no unsaved
            // mark.
            if (this.IsNeedSave_Sound())
            {
                theme.IsSoundSaved = false;
                this.ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.checkbox_Sound_Checked"]/*' />
        void checkbox_Sound_Checked()
        {
            // Shared by the Checked handlers of the three scroll option checkboxes below; toggling
            // back to the saved state adds no unsaved mark.
            if (this.IsNeedSave_Sound())
            {
                theme.IsSoundSaved = false;
                this.ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.checkbox_Sound_Unchecked"]/*' />
        void checkbox_Sound_Unchecked()
        {
            // Same comparison as checkbox_Sound_Checked, called from the Unchecked handlers below.
            if (this.IsNeedSave_Sound())
            {
                theme.IsSoundSaved = false;
                this.ChangeTitleAndWarning();
            }
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.IsChangeScrollVolume_Checked"]/*' />
        void IsChangeScrollVolume_Checked(object sender, RoutedEventArgs e)
        {
            // Visibility is switched before the comparison. Hidden, unlike Collapsed, keeps the
            // layout space these controls take.
            border_ScrollVolumeDescription.Visibility = Visibility.Visible;
            grid_ScrollVolumeMax.Visibility = Visibility.Visible;
            grid_ScrollVolumeMin.Visibility = Visibility.Visible;
            checkbox_Sound_Checked();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.IsChangeScrollVolume_Unchecked"]/*' />
        void IsChangeScrollVolume_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hiding the min/max fields does not reset them, and IsNeedSave_Sound still compares
            // their text.
            border_ScrollVolumeDescription.Visibility = Visibility.Hidden;
            grid_ScrollVolumeMax.Visibility = Visibility.Hidden;
            grid_ScrollVolumeMin.Visibility = Visibility.Hidden;
            checkbox_Sound_Unchecked();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.IsChangeScrollPitch_Checked"]/*' />
        void IsChangeScrollPitch_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the pitch range fields, then compares as for the volume option.
            border_ScrollPitchDescription.Visibility = Visibility.Visible;
            grid_ScrollPitchMax.Visibility = Visibility.Visible;
            grid_ScrollPitchMin.Visibility = Visibility.Visible;
            checkbox_Sound_Checked();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.IsChangeScrollPitch_Unchecked"]/*' />
        void IsChangeScrollPitch_Unchecked(object sender, RoutedEventArgs e)
        {
            border_ScrollPitchDescription.Visibility = Visibility.Hidden;
            grid_ScrollPitchMax.Visibility = Visibility.Hidden;
            grid_ScrollPitchMin.Visibility = Visibility.Hidden;
            checkbox_Sound_Unchecked();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.IsWaitStartScroll_Checked"]/*' />
        void IsWaitStartScroll_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the wait-frame field; its text is compared with mScrollWaitFrame whether it is
            // visible or not.
            border_StopFrameDescription.Visibility = Visibility.Visible;
            grid_ScrollWaitFrame.Visibility = Visibility.Visible;
            checkbox_Sound_Checked();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.IsWaitStartScroll_Unchecked"]/*' />
        void IsWaitStartScroll_Unchecked(object sender, RoutedEventArgs e)
        {
            border_StopFrameDescription.Visibility = Visibility.Hidden;
            grid_ScrollWaitFrame.Visibility = Visibility.Hidden;
            checkbox_Sound_Unchecked();
        }

        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.IsNeedSave_Sound"]/*' />
        bool IsNeedSave_Sound()
        {
            // Checks ten slots in turn without stopping at the first difference, so every
            // Convert.ToUInt32 call runs each time. Empty, non-numeric or negative text in any
            // volume, range or frame box throws instead of returning.
            bool isChanged = false;
            SoundTheme.SoundContent data;
            // mData is indexed by the SoundTheme.SoundType value, so it must hold one entry for every type
            // read below.
            data = themeSound.mData[(int)SoundTheme.SoundType.BGM];
            // A slot differs if its path text, volume or custom radio state differs. Paths compare
            // exactly, so a change of letter case alone counts as a change.
            if (data.filePath != textbox_BgmFilePath.Text ||
                 data.volume != Convert.ToUInt32(BgmVolume.Text) ||
                 data.isChange != radioButton_SoundBgm.IsChecked
                )
            {
                isChanged = true;
            }

            data = themeSound.mData[(int)SoundTheme.SoundType.ICON_SELECT];
            if (data.filePath != textbox_IconSelect.Text ||
                data.volume != Convert.ToUInt32(IconSelectVolume.Text) ||
                data.isChange != radioButton_IconSelect.IsChecked
               )
            {
                isChanged = true;
            }

            data = themeSound.mData[(int)SoundTheme.SoundType.ICON_DECIDE];
            if (data.filePath != textbox_IconDecide.Text ||
                data.volume != Convert.ToUInt32(IconDecideVolume.Text) ||
                data.isChange != radioButton_IconDecide.IsChecked
               )
            {
                isChanged = true;
            }

            data = themeSound.mData[(int)SoundTheme.SoundType.BTN_OK];
            if (data.filePath != textbox_BtnOk.Text ||
                data.volume != Convert.ToUInt32(BtnOkVolume.Text) ||
                data.isChange != radioButton_BtnOk.IsChecked
               )
            {
                isChanged = true;
            }

            data = themeSound.mData[(int)SoundTheme.SoundType.BTN_CANCEL];
            if (data.filePath != textbox_BtnCancel.Text ||
                data.volume != Convert.ToUInt32(BtnCancelVolume.Text) ||
                data.isChange != radioButton_BtnCancel.IsChecked
               )
            {
                isChanged = true;
            }

            // The scroll slot also compares the pitch, volume and wait checkbox states and five
            // numeric boxes. Those values are stored on themeSound itself rather than in the slot
            // entry.
            data = themeSound.mData[(int)SoundTheme.SoundType.SCROLL];
            if (data.filePath != textbox_Scroll.Text ||
                data.volume != Convert.ToUInt32(ScrollVolume.Text) ||
                data.isChange != radioButton_Scroll.IsChecked ||
                themeSound.mIsScrollPitch != IsChangeScrollPitch.IsChecked ||
                themeSound.mIsScrollVolume != IsChangeScrollVolume.IsChecked ||
                themeSound.mIsScrollWait != IsWaitStartScroll.IsChecked ||
                themeSound.mScrollVolumeMin != Convert.ToUInt32(ScrollVolumeMin.Text) ||
                themeSound.mScrollVolumeMax != Convert.ToUInt32(ScrollVolumeMax.Text) ||
                themeSound.mScrollPitchMin != Convert.ToUInt32(ScrollPitchMin.Text) ||
                themeSound.mScrollPitchMax != Convert.ToUInt32(ScrollPitchMax.Text) ||
                themeSound.mScrollWaitFrame != Convert.ToUInt32(ScrollWaitFrame.Text)
               )
            {
                isChanged = true;
            }

            data = themeSound.mData[(int)SoundTheme.SoundType.ANIM1];
            if (data.filePath != textbox_Anim1.Text ||
                data.volume != Convert.ToUInt32(Anim1Volume.Text) ||
                data.isChange != radioButton_BtnAnim1.IsChecked
               )
            {
                isChanged = true;
            }

            data = themeSound.mData[(int)SoundTheme.SoundType.ANIM2];
            if (data.filePath != textbox_Anim2.Text ||
                data.volume != Convert.ToUInt32(Anim2Volume.Text) ||
                data.isChange != radioButton_BtnAnim2.IsChecked
               )
            {
                isChanged = true;
            }

            data = themeSound.mData[(int)SoundTheme.SoundType.ANIM3];
            if (data.filePath != textbox_Anim3.Text ||
                data.volume != Convert.ToUInt32(Anim3Volume.Text) ||
                data.isChange != radioButton_BtnAnim3.IsChecked
               )
            {
                isChanged = true;
            }

            data = themeSound.mData[(int)SoundTheme.SoundType.WAKEUP];
            if (data.filePath != textbox_Wakeup.Text ||
                data.volume != Convert.ToUInt32(WakeupVolume.Text) ||
                data.isChange != radioButton_Wakeup.IsChecked
               )
            {
                isChanged = true;
            }


            // True when at least one slot or scroll option differs from the saved data.
            return isChanged;
        }

        
        /// <include file='doc\RootWindow.Designer.uex' path='docs/doc[@for="RootWindow.Button_BgmAutoVolume_Click"]/*' />
        void Button_BgmAutoVolume_Click(object sender, RoutedEventArgs e)
        {
            // Reads the path and enabled flag from themeSound.mData, not from the BGM textbox or
            // radio button.
            var data = themeSound.mData[(int)SoundTheme.SoundType.BGM];
            
            // Returns without any message when custom BGM is not enabled in that entry.
            if (data.isChange == false)
            {
                return;
            }

            var newfilename = data.filePath;
            if (newfilename.Equals(""))
            {
                var msg = Properties.Resources.Dialog_Err_Sound_BgmNotSetPath;
                var cap = Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(msg, cap);

                return;
            }

            // Mo.Common.GetExtension is compared to "wav" without a dot, unlike the drop handlers'
            // ".wav" test.
            if (Mo.Common.GetExtension(newfilename).Equals("wav") == false)
            {
                var msg = Properties.Resources.Dialog_Err_Sound_NotWav + " : " + newfilename;
                var cap = Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(msg, cap);
                return;
            }

            // Each failed check shows a message, with the path where there is one, and stops
            // before the file is read.
            if (Mo.Common.IsExistFile(newfilename) == false)
            {
                var msg = Properties.Resources.Dialog_Err_Sound_BgmNotExistPath + " : " + newfilename;
                var cap = Properties.Resources.Dialog_Err_Sound_BgmCaption;
                MessageBox.Show(msg, cap);
                return;
            }

            // The whole file is read and measured; the measured loudness and the target below go
            // to getTargetVolumeRate, whose rate is used as a slider percentage.
            var soundData = new LibSoundBasic.SoundData();
            soundData.ReadFile(data.filePath);

            var checker = new LibSoundBasic.LoudnessChecker();
            var lundness = checker.calcLoundness(soundData);

            double targetLundness = -23; //ターゲットの音圧を-23にする
            var targetRate = checker.getTargetVolumeRate(lundness, targetLundness);

            // Scaling to a percentage truncates toward zero; for example, a rate of 0.638 gives
            // 63.
            var targetVolumeInt = (int)(targetRate * 100);

            // Only values under 100 are applied. A rate of 1.0 or more leaves the slider unchanged
            // and shows a different message.
            if (targetVolumeInt < 100)
            {
                // Sets the same truncated value computed above, such as 63 for a rate of 0.638.
                slider_BgmVolume.Value = (int)(targetRate * 100);
                var msg = Properties.Resources.Dialog_Sound_AutoBgmVolume;
                var cap = Properties.Resources.Dialog_Sound_AudioBgmVolumeTitile;
                MessageBox.Show(msg, cap);
            }
            else
            {
                var msg = Properties.Resources.Dialog_Sound_AudioBgmVolumeMin;
                var cap = Properties.Resources.Dialog_Sound_AudioBgmVolumeTitile;
                MessageBox.Show(msg, cap);
            }
        }
    }
}
