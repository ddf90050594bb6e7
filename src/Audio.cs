using System;
using System.Linq;
using System.Runtime.InteropServices;
using Win32;

namespace App
{
    public class Audio
    {
        #region Global Vars
        //the maximum volume setting is 65535 (16^4 -1)
        const int m_maximumVol = ushort.MaxValue;
        /// <summary>
        /// Holds the speaker volume read just before it was lowered, so a later MasterVolume(true)
        /// can put it back.
        /// </summary>
        static int m_savedVol;
        #endregion

        #region Method Declarations

        /// <summary>
        /// Check the default audio device exists
        /// </summary>
        /// <returns>true of the device is found, othwerwise false</returns>
        public static bool SoundExists()
        {
            int hMixer;
            // A zero result (MMSYSERR_NOERROR) from opening mixer 0 is the only test for whether
            // sound hardware is present. The handle is closed even when the open failed.
            int result = Win32Audio.mixerOpen(out hMixer, 0, 0, 0, 0);

            // Release the mixer.
            Win32Audio.mixerClose(hMixer);

            if (result == (int)Win32Enum.MMSYSERR.MMSYSERR_NOERROR)
                return true;
            else
                return false;

        }
        /// <summary>
        /// Control the master volume output
        /// </summary>
        /// <param name="enabled">enable/disble volume</param>
        public static void MasterVolume(bool enabled)
        {
            // Restoring writes back whatever the last lowering saved; if lowering never ran, the
            // field still holds its default of 0.
            if (enabled)
                SetVolume(m_savedVol);
            else
            {
                // The current level must be saved before lowering it, because this field is the
                // only record used later to restore it.
                m_savedVol = Audio.GetVolume();
                // Scales the 0..20 setting onto the 0..65535 range, so each step is 65535/20 =
                // 3276.75; a VolumeLevel of 5 gives (int)16383.75 = 16383. SetVolume then clamps
                // to the control's own limits.
                Audio.SetVolume((int)(((double)m_maximumVol / 20) * AppSettings.VolumeLevel));
            }
        }
        /// <summary>
        /// This function gets the current speaker volume setting from the Windows Mixer
        /// </summary>
        /// <returns>The current volume value of the speaker control, or -1 if it could not be read.</returns>
        public static int GetVolume()
        {
            int hMixer;
            //
            // Open the mixer
            //
            Win32Audio.mixerOpen(out hMixer, 0, 0, 0, 0);

            Win32Struct.MIXERCONTROL volCtrl = new Win32Struct.MIXERCONTROL();
            // The volume control type is the VOLUME code combined with the fader class and
            // unsigned units bits, so it matches the control type the mixer API reports for a
            // master volume slider.
            int MIXERCONTROL_CONTROLTYPE_VOLUME = ((int)Win32Enum.MixerControlType.MIXERCONTROL_CONTROLTYPE_VOLUME |
                                                  (int)Win32Enum.MixerControlTypeFlags.MIXERCONTROL_CT_CLASS_FADER |
                                                  (int)Win32Enum.MixerControlTypeFlags.MIXERCONTROL_CT_UNITS_UNSIGNED);
            int currentVol;

            GetVolumeControl(hMixer, (int)Win32Enum.ComponentTypes.MIXERLINE_COMPONENTTYPE_DST_SPEAKERS,
                             MIXERCONTROL_CONTROLTYPE_VOLUME, out volCtrl, out currentVol);

            //
            // Release the mixer.
            //
            Win32Audio.mixerClose(hMixer);

            // Returns -1 when no speaker volume control could be found.
            return currentVol;
        }
        public static int GetMaximumValue()
        {
            int hMixer;
            //
            // Open the mixer
            //
            Win32Audio.mixerOpen(out hMixer, 0, 0, 0, 0);

            Win32Struct.MIXERCONTROL volCtrl = new Win32Struct.MIXERCONTROL();
            int MIXERCONTROL_CONTROLTYPE_VOLUME = ((int)Win32Enum.MixerControlType.MIXERCONTROL_CONTROLTYPE_VOLUME |
                                                  (int)Win32Enum.MixerControlTypeFlags.MIXERCONTROL_CT_CLASS_FADER |
                                                  (int)Win32Enum.MixerControlTypeFlags.MIXERCONTROL_CT_UNITS_UNSIGNED);
            int currentVol;

            bool success = GetVolumeControl(hMixer, (int)Win32Enum.ComponentTypes.MIXERLINE_COMPONENTTYPE_DST_SPEAKERS,
                                            MIXERCONTROL_CONTROLTYPE_VOLUME, out volCtrl, out currentVol);
            // Only the maximum is returned; if the lookup failed, the default struct gives 0.
            int Min = volCtrl.lMinimum;
            int Max = volCtrl.lMaximum;

            //
            // Release the mixer.
            //
            Win32Audio.mixerClose(hMixer);

            // The caller cannot tell a failed lookup from a genuine maximum of 0.
            return Max;// return the maximum value
        }
        /// <summary>
        /// This function gets the Volume Control for the given component type.
        /// </summary>
        /// <param name="hMixer">Handle to an open mixer device.</param>
        /// <param name="componentType">The component type for the mixer line.  This
        /// parameter should be one of the following values:
        ///     Value (of struct MIXERLINE.dwComponentType)	Description
        ///     MIXERLINE_COMPONENTTYPE_DST_SPEAKERS	Audio will be routed to the computer speakers, possibly through the built-in amplifier.
        ///     MIXERLINE_COMPONENTTYPE_DST_HEADPHONES	Audio will be routed to the headphone jack.
        ///     MIXERLINE_COMPONENTTYPE_DST_LINE    Audio will be routed to a line level signal out jack.
        ///     MIXERLINE_COMPONENTTYPE_DST_MONITOR	Audio will be routed to a monitor out jack.
        ///     MIXERLINE_COMPONENTTYPE_DST_TELEPHONE	Audio will be routed to the modem.
        ///     MIXERLINE_COMPONENTTYPE_DST_WAVEIN	Audio will be routed through the wave output driver, allowing it to be recorded.
        ///     MIXERLINE_COMPONENTTYPE_DST_VOICEIN	Audio will be routed to software for applications to monitor voice input.
        /// </param>
        /// <param name="ctrlType">Type of control for mixer line.  See MIXERCONTROL
        /// structure in microsoft Windows Multimedia documentation for a list of
        /// control types.</param>
        /// <param name="mixerCtrl">Mixer control object populated by this method.</param>
        /// <param name="currentVol">Current value of the mixer control.</param>
        /// <returns>True on success; False on failure.</returns>
        private static bool GetVolumeControl(int hMixer, int componentType, int ctrlType, out Win32Struct.MIXERCONTROL mixerCtrl, out int currentVol)
        {
            // Obtain a line corresponding to the component type
            Win32Struct.MIXERLINECONTROLS mxlc = new Win32Struct.MIXERLINECONTROLS();
            Win32Struct.MIXERLINE mxl = new Win32Struct.MIXERLINE();
            Win32Struct.MIXERCONTROLDETAILS mxcd = new Win32Struct.MIXERCONTROLDETAILS();
            Win32Struct.MIXERCONTROLDETAILS_UNSIGNED mxcdU = new Win32Struct.MIXERCONTROLDETAILS_UNSIGNED();
            bool Success;

            mixerCtrl = new Win32Struct.MIXERCONTROL();
            // Starting at -1 means any failed lookup reports -1 as the volume instead of a real
            // level.
            currentVol = -1;

            // Obtain the volume control
            mxl.cbStruct = Marshal.SizeOf(mxl);
            // MIXER_GETLINEINFOF_COMPONENTTYPE looks up the line by this component type and fills
            // in dwLineID, which the control lookup needs.
            mxl.dwComponentType = componentType;

            // Get dwLineID
            int MMRESULT = Win32Audio.mixerGetLineInfo(hMixer, ref mxl, (int)Win32Enum.GetLineInfoFlags.MIXER_GETLINEINFOF_COMPONENTTYPE);
            if (MMRESULT == (int)Win32Enum.MMSYSERR.MMSYSERR_NOERROR)
            {
                // Prepare the mixer control details
                int mixerControlSize = 152;
                int sizeOfMIXERCONTROL = Marshal.SizeOf(typeof(Win32Struct.MIXERCONTROL));
                // The buffer receives the single control found by type; PtrToStructure below reads
                // it back into a managed struct.
                mxlc.pamxctrl = Marshal.AllocCoTaskMem(mixerControlSize);
                mxlc.cbStruct = Marshal.SizeOf(mxlc);
                mxlc.dwLineID = mxl.dwLineID;
                mxlc.dwControl = ctrlType;
                // Only one control is requested because the ONEBYTYPE lookup returns a single
                // control matching dwControl.
                mxlc.cControls = 1;
                mxlc.cbmxctrl = mixerControlSize;
                // The control size given to mixerGetLineControls and the size stored in the struct
                // both use this same fixed byte count, not the measured sizeOfMIXERCONTROL.
                mixerCtrl.cbStruct = mixerControlSize;

                // Get the control
                MMRESULT = Win32Audio.mixerGetLineControls(hMixer, ref mxlc, (int)Win32Enum.GetLineControlsFlags.MIXER_GETLINECONTROLSF_ONEBYTYPE);
                if (MMRESULT == (int)Win32Enum.MMSYSERR.MMSYSERR_NOERROR)
                {
                    mixerCtrl = (Win32Struct.MIXERCONTROL)Marshal.PtrToStructure(mxlc.pamxctrl, typeof(Win32Struct.MIXERCONTROL));
                    Marshal.FreeCoTaskMem(mxlc.pamxctrl);
                    Success = true;
                }
                else
                {
                    Marshal.FreeCoTaskMem(mxlc.pamxctrl);
                    Success = false;
                    return Success;
                }

                // Get the control value
                int sizeOfMIXERCONTROLDETAILS = Marshal.SizeOf(typeof(Win32Struct.MIXERCONTROLDETAILS));
                int sizeOfMIXERCONTROLDETAILS_UNSIGNED = Marshal.SizeOf(typeof(Win32Struct.MIXERCONTROLDETAILS_UNSIGNED));
                mxcd.cbStruct = sizeOfMIXERCONTROLDETAILS;
                mxcd.dwControlID = mixerCtrl.dwControlID;
                mxcd.paDetails = Marshal.AllocCoTaskMem(sizeOfMIXERCONTROLDETAILS_UNSIGNED);
                // One channel asks for a single uniform value across all channels rather than one
                // value per channel.
                mxcd.cChannels = 1;
                mxcd.item = 0;
                mxcd.cbDetails = sizeOfMIXERCONTROLDETAILS_UNSIGNED;
                // The result of this call is not checked, so currentVol is read from the buffer
                // whether or not the query succeeded.
                MMRESULT = Win32Audio.mixerGetControlDetails(hMixer, ref mxcd, (int)Win32Enum.ControlDetailsFlags.MIXER_GETCONTROLDETAILSF_VALUE);
                mxcdU = (Win32Struct.MIXERCONTROLDETAILS_UNSIGNED)Marshal.PtrToStructure(mxcd.paDetails, typeof(Win32Struct.MIXERCONTROLDETAILS_UNSIGNED));
                Marshal.FreeCoTaskMem(mxcd.paDetails);
                currentVol = mxcdU.dwValue;
                return Success;

            }
            else
            {
                Success = false;
                return Success;
            }

        }
        /// <summary>
        /// Set the current device volume
        /// </summary>
        /// <param name="newVol">the volume level</param>
        public static void SetVolume(int newVol)
        {
            int hMixer;
            //
            // Open the mixer
            //
            Win32Audio.mixerOpen(out hMixer, 0, 0, 0, 0);
            // Get the mixer control
            Win32Struct.MIXERCONTROL volCtrl = new Win32Struct.MIXERCONTROL();
            int MIXERCONTROL_CONTROLTYPE_VOLUME =
                ((int)Win32Enum.MixerControlType.MIXERCONTROL_CONTROLTYPE_VOLUME |
                 (int)Win32Enum.MixerControlTypeFlags.MIXERCONTROL_CT_CLASS_FADER |
                 (int)Win32Enum.MixerControlTypeFlags.MIXERCONTROL_CT_UNITS_UNSIGNED);
            int currentVol;
            GetVolumeControl(hMixer, (int)Win32Enum.ComponentTypes.MIXERLINE_COMPONENTTYPE_DST_SPEAKERS,
                             MIXERCONTROL_CONTROLTYPE_VOLUME, out volCtrl, out currentVol);

            // make sure the volume to set is withing the correct range
            if (newVol > volCtrl.lMaximum) newVol = volCtrl.lMaximum;
            // Clamping uses the limits the device reports. If the control lookup failed, volCtrl
            // stays default-constructed and both limits are 0.
            if (newVol < volCtrl.lMinimum) newVol = volCtrl.lMinimum;

            // The result of the write is ignored here; the read-back below is the only check that
            // the new level took effect.
            SetVolumeControl(hMixer, volCtrl, newVol);

            // Double check by reading back volume value
            GetVolumeControl(hMixer, (int)Win32Enum.ComponentTypes.MIXERLINE_COMPONENTTYPE_DST_SPEAKERS,
                             MIXERCONTROL_CONTROLTYPE_VOLUME, out volCtrl, out currentVol);

            //
            // Release the mixer.
            //
            Win32Audio.mixerClose(hMixer);

            // The value read back is compared with the clamped value, not the requested one, so an
            // out-of-range request does not throw by itself. The mixer is already closed when it
            // throws.
            if (newVol != currentVol)
                throw new Exception("Cannot Set Volume");
        }

        /// <summary>
        /// This function sets the Volume of the given volume control.
        /// </summary>
        /// <param name="hMixer">Handle to an open mixer device.</param>
        /// <param name="mixerCtrl">Volume mixer control to be set by this function.</param>
        /// <param name="newVol">New control value.</param>
        /// <returns>True on success; False on failure.</returns>
        private static bool SetVolumeControl(int hMixer, Win32Struct.MIXERCONTROL mixerCtrl, int newVol)
        {
            Win32Struct.MIXERCONTROLDETAILS mxcd = new Win32Struct.MIXERCONTROLDETAILS();
            Win32Struct.MIXERCONTROLDETAILS_UNSIGNED mxcdU = new Win32Struct.MIXERCONTROLDETAILS_UNSIGNED();

            // Set up the mixer control parameter
            mxcd.item = 0;
            mxcd.dwControlID = mixerCtrl.dwControlID; 
            mxcd.cbStruct = Marshal.SizeOf(mxcd);
            // The size of an int matches the single unsigned value field that the details buffer
            // carries.
            mxcd.cbDetails = Marshal.SizeOf(newVol);
            mxcd.cChannels = 1;
            mxcdU.dwValue = newVol;
            mxcd.paDetails = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Win32Struct.MIXERCONTROLDETAILS_UNSIGNED)));
            // The value has to be copied into unmanaged memory, because the mixer API reads it
            // through the paDetails pointer.
            Marshal.StructureToPtr(mxcdU, mxcd.paDetails, false);

            int MMRESULT = Win32Audio.mixerSetControlDetails(hMixer, ref mxcd, (int)Win32Enum.ControlDetailsFlags.MIXER_SETCONTROLDETAILSF_VALUE);
            Marshal.FreeCoTaskMem(mxcd.paDetails);
            if (MMRESULT == (int)Win32Enum.MMSYSERR.MMSYSERR_NOERROR)
                return true;
            else
                return false;
        }
        #endregion

    }
}
