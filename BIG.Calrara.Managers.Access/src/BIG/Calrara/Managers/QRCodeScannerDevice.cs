/*
 * Polls a camera for snapshots on a timer, looks for a QR code in each image, and turns any code
 * it finds into a card read on the access-control component that the device's CustomID points to.
 * The constructor reads the debug settings, builds the ZXing decoder, hooks its ResultFound event
 * and creates the timer. The timer does nothing until StartScan is called, and Destroy ends it.
 * Each tick downloads a frame, can crop its border, and passes the frame to Decode. Decode raises
 * ResultFound on the same thread, and that handler calls bigSrv3.Write. The stopping flag is
 * shared between Destroy and the tick handler.
 */
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using ZXing;
using ZXing.Common;
using System.Drawing;
using System.Timers;
using System.Drawing.Imaging;
using BIG.Static;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using System.Collections.Generic;
using BIGServer3;

namespace BIG.Calrara.Managers
{
    public partial class QRCodeScannerDevice
    {
        /// <summary>
        /// The device record supplies the snapshot URL (PhysicalAddress), the credentials, the
        /// polling interval, the crop percentage (Command2), and the CustomID and InstanceGUID that
        /// the card writes use.
        /// </summary>
        IBIGDeviceDB cameraDevice;

        private volatile Logger bigLogger;
        private volatile BIGServer bigSrv3;
        private System.Timers.Timer timerCheckAccessWithQRCode;
        private readonly BarcodeReader qrDecoder;
        private String folderSaveImageDebug = "";
        private bool saveImageDebug;
        /// <summary>
        /// Destroy sets this flag, and the tick handler's finally block reads it, so a tick that is
        /// running when Destroy is called does not turn the timer back on.
        /// </summary>
        private bool stopping;

        public QRCodeScannerDevice(IBIGDeviceDB CameraDevice, ref BIGServer BigServer3, ref Logger BigLogger, ref BIG.Database.BIGQuery BigQuery)
        {
            cameraDevice = CameraDevice;
            bigLogger = BigLogger;
            bigSrv3 = BigServer3;
            bigQuery = BigQuery;

            // Both settings are read only once, when the object is built. The folder is joined
            // straight onto the file name with no separator added, so it must end with one.
            saveImageDebug = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "QRCodeScanner_UseFolderDebug", "VALUE", false);
            folderSaveImageDebug = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "QRCodeScanner_FolderDebug", "VALUE", "");

            // Uses a global histogram binarizer and also tries rotated and inverted images, which
            // costs time on each frame but finds codes that are tilted or printed light on dark.
            qrDecoder = new BarcodeReader(null, null, (LuminanceSource source) => { return new GlobalHistogramBinarizer(source); })
                { AutoRotate = true, TryInverted = true, Options = new DecodingOptions { TryHarder = true } };

            // Runs inside qrDecoder.Decode, on the timer thread. Only QR results with non-empty
            // text lead to a write.
            qrDecoder.ResultFound += (result) =>
            {
                if (result.BarcodeFormat == BarcodeFormat.QR_CODE)
                    if (result.Text.Length > 0)
                    {
                        long GUIDForRequestOutput = 0;

                        try
                        {
                            // A JSON object with a CardNumber key sends that value; for example,
                            // {"CardNumber":"1234"} writes "123440". Any exception goes to the
                            // catch, which writes the raw text plus "40" instead, so "1234" also
                            // writes "123440". This covers text that is not JSON, a missing key
                            // (KeyNotFoundException) and a null value.
                            Dictionary<string, object> values = JsonConvert.DeserializeObject<Dictionary<string, object>>(result.Text);

                            bigSrv3.Write(cameraDevice.InstanceGUID, BIG.Static.BIG.GetAccessControlComponentAddressFromCustomID(cameraDevice.CustomID, "1"), values["CardNumber"].ToString() + "40", 0, out GUIDForRequestOutput);
                        }
                        catch (Exception )
                        {
                            // Not valid JSON put string in RF cards buffer
                            bigSrv3.Write(cameraDevice.InstanceGUID, BIG.Static.BIG.GetAccessControlComponentAddressFromCustomID(cameraDevice.CustomID, "1"), result.Text + "40", 0, out GUIDForRequestOutput);
                        }
                    }

            };

            //if only QR_CODE is used, the library performs much better:
            qrDecoder.Options.PossibleFormats = new List<BarcodeFormat>() { BarcodeFormat.QR_CODE };
            // Setting PureBarcode to false lets the code appear anywhere inside a larger camera
            // frame, so the frame does not have to contain only the barcode.
            qrDecoder.Options.PureBarcode = false;
            qrDecoder.Options.TryHarder = true;


            // With a delay of zero or less no timer is created, and StartScan and Destroy then
            // leave it alone. The interval is in milliseconds.
            if (cameraDevice.PollingDelay > 0)
            {
                timerCheckAccessWithQRCode = new System.Timers.Timer();
                timerCheckAccessWithQRCode.Interval = cameraDevice.PollingDelay;
                timerCheckAccessWithQRCode.Elapsed += TimerCheckAccessWithQRCode_Elapsed;
            }
        }

        /// <summary>
        /// Starts the first tick. After that, each tick turns the timer off and on again itself.
        /// </summary>
        public void StartScan()
        {
            if (timerCheckAccessWithQRCode != null)
            {
                timerCheckAccessWithQRCode.Start();
            }
        }

        /// <summary>
        /// The flag is set before the timer is turned off, so a tick that is already running sees
        /// it in its finally block and leaves the timer off.
        /// </summary>
        public void Destroy()
        {
            stopping = true;
            if (timerCheckAccessWithQRCode != null)
            {
                timerCheckAccessWithQRCode.Enabled = false;
                timerCheckAccessWithQRCode.Stop();
            }
        }

        /// <summary>
        /// Makes a new bitmap the size of the section and draws only that part of the source into
        /// it. The caller owns both the source and the result. The using block disposes only the
        /// Graphics object.
        /// </summary>
        public Bitmap cropAtRect(Bitmap source, Rectangle section)
        {
            var bitmap = new Bitmap(section.Width, section.Height);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.DrawImage(source, 0, 0, section, GraphicsUnit.Pixel);
                return bitmap;
            }
        }

        /// <summary>
        /// Draws the image through a color matrix that multiplies each RGB channel by 1.2 and then
        /// adds 0.2. On a 0–1 scale a channel of 0.5 becomes 0.5×1.2+0.2 = 0.8, and results above 1
        /// are clipped.
        /// </summary>
        public Bitmap AdjustLuminosity(Bitmap originalImage, float Factor)
        {
            Bitmap adjustedImage = new Bitmap(originalImage.Width, originalImage.Height);
            
            float contrast = 1.2f;
            float brightness = 1.2f;
            float gamma = 1.0f; // no change in gamma

            float adjustedBrightness = brightness - 1.0f;
            // create matrix that will brighten and contrast the image
            float[][] ptsArray ={
            new float[] {contrast, 0, 0, 0, 0}, // scale red
            new float[] {0, contrast, 0, 0, 0}, // scale green
            new float[] {0, 0, contrast, 0, 0}, // scale blue
            new float[] {0, 0, 0, 1.0f, 0}, // don't scale alpha
            new float[] {adjustedBrightness, adjustedBrightness, adjustedBrightness, 0, 1}};

            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.ClearColorMatrix();
            imageAttributes.SetColorMatrix(new ColorMatrix(ptsArray), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            imageAttributes.SetGamma(gamma, ColorAdjustType.Bitmap);

            // Draws the whole source into a target of the same size, so the only change is the one
            // the color matrix makes.
            Graphics g = Graphics.FromImage(adjustedImage);
            g.DrawImage(originalImage, new Rectangle(0, 0, adjustedImage.Width, adjustedImage.Height), 0, 0, originalImage.Width, originalImage.Height, GraphicsUnit.Pixel, imageAttributes);

            return adjustedImage;
        }

        /// <summary>
        /// Turns the timer off first, so a slow download or decode cannot overlap with the next
        /// tick. The finally block turns it on again.
        /// </summary>
        private void TimerCheckAccessWithQRCode_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerCheckAccessWithQRCode.Enabled = false;

            try
            {
                WebClient wc = new WebClient();

                // Credentials are set only when a username is configured; otherwise the request
                // goes without them.
                if (cameraDevice.DahuaUsername != "")
                {
                    wc.Credentials = new NetworkCredential(cameraDevice.DahuaUsername, cameraDevice.DahuaPassword);
                }

                // Downloads the whole snapshot into memory, and GDI+ then reads it as a Bitmap.
                MemoryStream ms = new MemoryStream(wc.DownloadData(cameraDevice.PhysicalAddress));
                wc.Dispose();
                Bitmap img = new Bitmap(ms);
            
                int cropPercentage;
                // Command2 is the percentage trimmed from each side. For 1920×1080 at 10, calcCrop
                // is 192 and newWidth is 1536, and calcCropHeight is 108 and newHeight is 864. A
                // value that is not a number means no crop. A value of 50 or more gives a size of
                // zero or less, the Bitmap constructor throws, and the outer catch logs the
                // exception.
                if (Int32.TryParse(cameraDevice.Command2, out cropPercentage))
                {
                    int calcCrop = (img.Width * cropPercentage) / 100;
                    int newWidth = img.Width - (2 * calcCrop);

                    int calcCropHeight = (img.Height * cropPercentage) / 100;
                    int newHeight = img.Height - (2 * calcCropHeight);

                    // The uncropped bitmap is disposed once it has been replaced.
                    Bitmap uncropped = img;
                    img = cropAtRect(img, new Rectangle(calcCrop, calcCropHeight, newWidth, newHeight));
                    uncropped.Dispose();
                }

                // Any QR code found here is written through the ResultFound handler before Decode
                // returns.
                qrDecoder.Decode(img);

                try
                {
                    // The file name uses only the minute and second, so the same names come back
                    // each hour and overwrite the older files.
                    if (saveImageDebug == true)
                    {
                        img.Save(folderSaveImageDebug + cameraDevice.Description + '_' + DateTime.Now.Minute.ToString() + '_' + DateTime.Now.Second.ToString() + ".png");
                    }
                }
                catch (Exception ex)
                {
                    // A failed debug save is logged at level 10 and does not stop the scan.
                    bigLogger.Log(10, GetType().Name, "TimerCheckAccessWithQRCode_Elapsed", "Unable to save image in path " + folderSaveImageDebug + cameraDevice.Description + '_' + DateTime.Now.Minute.ToString() + '_' + DateTime.Now.Second.ToString() + ".png " + ex.Message);
                }

                img.Dispose();
            }
            catch (Exception ex)
            {
                // A download, image or decode failure is logged with the camera address and
                // username, and the finally block still starts the timer again.
                bigLogger.Log(99, GetType().Name, "TimerCheckAccessQRCode_Elapsed IP:" + cameraDevice.PhysicalAddress + ", username: " + cameraDevice.DahuaUsername, ex.Message);
            }
            finally
            {
                // This runs on both success and failure, so the polling goes on until Destroy sets
                // stopping.
                if (stopping == false)
                    timerCheckAccessWithQRCode.Enabled = true;
            }
        }
        
        /// <summary>
        /// Applies the same rules as the ResultFound lambda: the CardNumber from JSON, or else the
        /// raw text, with "40" added, written to the component address.
        /// </summary>
        void Handle(ZXing.Result result)
        {
            if (result.BarcodeFormat == BarcodeFormat.QR_CODE)
                if (result.Text.Length > 0)
                {
                    long GUIDForRequestOutput = 0;

                    try
                    {
                        Dictionary<string, object> values = JsonConvert.DeserializeObject<Dictionary<string, object>>(result.Text);

                        bigSrv3.Write(cameraDevice.InstanceGUID, BIG.Static.BIG.GetAccessControlComponentAddressFromCustomID(cameraDevice.CustomID, "1"), values["CardNumber"].ToString() + "40", 0, out GUIDForRequestOutput);
                    }
                    catch (Exception)
                    {
                        // Not valid JSON put string in RF cards buffer

                        bigSrv3.Write(cameraDevice.InstanceGUID, BIG.Static.BIG.GetAccessControlComponentAddressFromCustomID(cameraDevice.CustomID, "1"), result.Text + "40", 0, out GUIDForRequestOutput);
                    }
                }
        }
    }
}
