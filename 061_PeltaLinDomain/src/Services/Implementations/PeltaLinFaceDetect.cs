/*
 * Declares P/Invoke bindings to a native face library and a managed helper that draws the detected
 * faces onto an image. The bindings cover setup and teardown, face detection, recognition, feature
 * extraction, a feature store (push, delete, clear), and version and debug text queries. Callers
 * pass in arrays and string buffers they have already allocated, and the native code writes its
 * results into them. The helper takes the FaceLocation array that detect fills and draws a red box
 * for each face with a positive probability.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace PeltaLin.Domain.Services.Implementations
{
    public class PeltaLinFaceDetect
    {
        /// <summary>
        /// Named success value of 1; each extern returns an int, and no code shown compares the
        /// result against this constant.
        /// </summary>
        public const int SUCCESS = 1;

        /// <summary>
        /// This is a relative path, so the library is found and loaded on the first extern call,
        /// not at startup.
        /// </summary>
        public const string dll_path = @"FAIRecognizer\x64\FAIRecognizer.dll";

        [DllImport(dll_path)]
        public static extern int init();

        [DllImport(dll_path)]
        public static extern int deinit();

        /// <summary>
        /// The [In] [Out] attributes copy the caller's array in and copy it back afterwards, so the
        /// locations the native code writes become visible to the caller.
        /// </summary>
        [DllImport(dll_path)]
        public static extern int detect(string image_base64, int max_face_num, float prob_threshold, int min_face_size, int quality_control, [In] [Out] FaceLocation[] locations);

        [DllImport(dll_path)]
        public static extern int recognize(string image_base4, [In] FaceLocation[] locations, bool with_location, int max_face_num, float prob_threshold,
                                                   int min_face_size, int quality_control, int top_k, [In] [Out] Face[] faces);

        [DllImport(dll_path)]
        public static extern int get_feature(string image_base64, int max_face_num, float prob_threshold, int min_face_size, int quality_control, [In] [Out] FeatureWithLocation[] feats_locs);

        [DllImport(dll_path)]
        public static extern int push_feature([In] FeatureWithFaceID[] feats_faceids, int array_size);

        [DllImport(dll_path)]
        public static extern int delete_feature(string face_id);

        [DllImport(dll_path)]
        public static extern int clear_feature();

        /// <summary>
        /// buffer_size tells the native code how much it may write, so the StringBuilder needs at
        /// least that much capacity.
        /// </summary>
        [DllImport(dll_path)]
        public static extern int get_model_version([In] [Out] StringBuilder model_version_buffer, int buffer_size);

        [DllImport(dll_path)]
        public static extern int get_lib_version([In] [Out] StringBuilder model_version_buffer, int buffer_size);

        [DllImport(dll_path)]
        public static extern int debug([In] [Out] StringBuilder buffer, int buffer_size);

        /// <summary>
        /// this is not a part of this dll per se, but we add it here to demonstate how to use the result.
        /// Here we implement this in C#, 
        /// however, please do not consider this snippet as an optimized one.
        /// </summary>
        public static class FaceTools
        {
            public static void draw_boxes(string image_path, string save_path, FaceLocation[] Locations)
            {
                using (Bitmap ss = new Bitmap(image_path))
                {
                    int count = 0;

                    using (Graphics g = Graphics.FromImage(ss))
                    {
                      
                        foreach (FaceLocation location in Locations)
                        {
                            // Entries whose probability is zero or less are skipped and not
                            // counted, so unfilled slots in a preallocated array produce no box.
                            if (location.face_probability <= 0)
                                continue;

                            // Converts the centre to the top-left corner; for example, center_x
                            // 100 with width 40 gives left 80, and dividing by 2f keeps it float.
                            var left = location.center_x - location.width / 2f;
                            var top = location.center_y - location.height / 2f;

                           
                            using (Pen pen = new Pen(Color.Red, 2.0f))
                            {
                                g.DrawRectangle(pen, left, top, location.width, location.height);
                            }
                           
                            count++;
                        }
                    }

                    // Saving happens after the Graphics object is disposed; GDI+ keeps image_path
                    // locked, so save_path must be a different file.
                    ss.Save(save_path);
                    System.Console.WriteLine($"num_boxes: {count}, save plot image to {save_path}");
                }
            }
               
          
        }      

    }
}
