/*
 * Wraps a native image-retrieval library through P/Invoke and exercises it end to end. The extern
 * methods share the library's own state: AI_Init must succeed first, then features are extracted
 * and registered under identity and category strings, and AI_ApplyChanges runs before AI_Recognize
 * queries. DemoRetrival walks that sequence (single registration, deletion, batch re-registration,
 * a large synthetic batch, counting, existence checks, applying changes and top-k recognition) and
 * prints timings and results. Strings cross the native boundary as fixed-width byte slots built
 * and read by Utils. GetTestData separately collects image paths and derives category labels from
 * folder and file names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

namespace PeltaLin.AIModule.AIRetailUtils
{
    public class Retrieval
    {
        /// <summary>
        /// Return codes of the native calls; SUCCESS is the only positive value, and DemoRetrival
        /// compares results only against it.
        /// </summary>
        public const int SUCCESS = 1;
        public const int ErrNotInit = (0);
        public const int ErrInitInvalidConfig = (-1);
        public const int ErrNoRegData = (-2);
        public const int ErrImageBad = (-3);
        public const int ErrFeatNULL = (-4);
        public const int ErrNNInitErr = (-5);
        public const int ErrNNPreErr = (-6);
        public const int ErrCatOrIDNULL = (-7);
        public const int ErrMaxRegNum = (-8);
        public const int ErrIDNotExists = (-9);
        public const int ErrShouldApplyChanges = (-10);
        public const int ErrRecKBad = (-11);
        public const int ErrRecMBad = (-12);
        public const int ErrInvalidMaxSampleNum = (-13);
        public const int ErrInvalidThreadNum = (-14);
        public const int ErrIDExists = (-15);
        public const int ErrInvalidFeatDim = (-16);
        public const int ErrUnknow = (-17);

        const string dll_path = "PeltalinAI.dll";

        /// <summary>
        /// Every extern binds by entry-point name to the same library, with string arguments
        /// marshalled using DllImport's default character set.
        /// </summary>
        [DllImport(dll_path)]
        public static extern int AI_Init(string config_path, string account, int num_max_samples, int num_threads);
        /// <summary>
        /// The feature buffer is caller-allocated; DemoRetrival sizes it from
        /// AI_GetByteFeatureLength.
        /// </summary>
        [DllImport(dll_path)]
        public static extern int AI_ExtractFeature(byte[] image_buffer, int image_buffer_length, byte[] feature);
        [DllImport(dll_path)]
        public static extern int AI_RegisterID(string identity_id, string category_id, byte[] feature);
        /// <summary>
        /// Ids and categories arrive as fixed-width slot buffers with m_id and m_cat bytes per
        /// entry, as produced by Utils.EncodeStrs, plus n features packed back to back at
        /// feat_length bytes each.
        /// </summary>
        [DllImport(dll_path)]
        public static extern int AI_RegisterBatchIDs(byte[] identity_ids, int m_id, byte[] category_ids, int m_cat, byte[] features, int feat_length, int n);
        [DllImport(dll_path)]
        public static extern int AI_GetIDFeature(string identity_id, byte[] feature);
        [DllImport(dll_path)]
        public static extern int AI_DeleteID(string identity_id);

        [DllImport(dll_path)]
        public static extern int AI_DeleteALL();

        [DllImport(dll_path)]
        public static extern int AI_ApplyChanges();

        /// <summary>
        /// topk_categories receives k slots of m bytes each and topk_scores k floats; DemoRetrival
        /// decodes the slots with Utils.ParseStrs.
        /// </summary>
        [DllImport(dll_path)]
        public static extern int AI_Recognize(byte[] image_buffer, int image_buffer_length, int k, int m, byte[] topk_categories, float[] topk_scores);

        [DllImport(dll_path)]
        public static extern Boolean AI_CheckIDExists(string identity_id);
        [DllImport(dll_path)]
        public static extern int AI_CountIDs(string category_id);
        [DllImport(dll_path)]
        public static extern int AI_GetIDs(string category_id, byte[] identity_ids, int m);

        [DllImport(dll_path)]
        public static extern int AI_GetByteFeatureLength();

        [DllImport(dll_path)]
        public static extern float AI_GetThreshold();

        [DllImport(dll_path)]
        public static extern void AI_DeInit();


        /// <summary>
        /// test_image_paths is replaced with a new list, while the register lists are appended to
        /// and must already exist. Registration categories are the part of each subfolder path
        /// after "##", so "reg/shoes##17" gives "17" and a path without "##" throws; test
        /// categories are the file name up to the first underscore, so "17_a.jpg" gives "17".
        /// </summary>
        public static void GetTestData(string test_data_dir,
            string register_data_dir,
            ref List<string> test_image_paths,
            ref List<string> test_image_categories,
            ref List<string> register_image_paths,
            ref List<string> register_image_categories)
        {
            test_image_paths = new List<string>(Directory.GetFiles(test_data_dir, "*jpg", SearchOption.AllDirectories));
            string[] cats = Directory.GetDirectories(register_data_dir);
            for (int i = 0; i < cats.Length; ++i)
            {
                // The pattern *jpg matches any name ending in jpg, searched recursively; each
                // image is paired with its folder's category so both lists stay index-aligned.
                string[] imgs = Directory.GetFiles(cats[i], "*jpg", SearchOption.AllDirectories);
                for (int j = 0; j < imgs.Length; ++j)
                {
                    register_image_paths.Add(imgs[j]);
                    string cat = cats[i].Split(new string[] { "##" }, StringSplitOptions.None)[1];
                    register_image_categories.Add(cat);
                }
            }
            for (int i = 0; i < test_image_paths.Count; ++i)
            {
                string test_image_category = Path.GetFileName(test_image_paths[i]).Split(new char[] { '_' })[0];
                test_image_categories.Add(test_image_category);
            }
        }


        /// <summary>
        /// Returns 0 if AI_Init fails and otherwise 1, whatever the later calls return.
        /// </summary>
        public static int DemoRetrival()
        {
            string key = "common_model";
            string config_path = "ct";
            string test_data_dir = "images";
            int max_db = 40000;
            int num_threads = 4;
            int cur_ret = -1;
            int k = 3;
            int max_m = 512;
            int feat_length;
            float threshold;
            string ec = "default";

            // Output slots for recognition: k=3 entries of max_m=512 bytes gives 1536 bytes,
            // prefilled with spaces so untouched tails trim away in Utils.ReadString.
            byte[] topk_buffer = Utils.PrepareBuffer(k * max_m);
            float[] scores = new float[k];

            string[] image_paths = Directory.GetFiles(test_data_dir, "*jpg", SearchOption.AllDirectories);
            Stopwatch sw;

            sw = Stopwatch.StartNew();
            cur_ret = AI_Init(config_path, key, max_db, num_threads);
            sw.Stop();
            Console.WriteLine(LocalizeExtensions.Localize("\n>>>c#: AI_Init:{0}, 耗时{1}ms", "PeltaLin.AIModule"), cur_ret, sw.ElapsedMilliseconds);
            if (cur_ret != SUCCESS)
            {
                Console.WriteLine(LocalizeExtensions.Localize("初始化环境错误", "PeltaLin.AIModule"));
                return 0;
            }

            feat_length = AI_GetByteFeatureLength();
            Console.WriteLine("\n>>>c#: feat length: {0}", feat_length);

            threshold = AI_GetThreshold();
            Console.WriteLine("\n>>>c#: threshold: {0}", threshold);

            byte[] cur_feat = new byte[feat_length];
            // Room for max_db features packed end to end; each successful registration is copied
            // in at nfeats*feat_length, so the third success lands at offset 2*feat_length.
            byte[] feat_total = new byte[max_db * feat_length];
            List<string> identity_ids = new List<string>();
            List<string> category_ids = new List<string>();

            int nfeats = 0;
            float cur_time = 0.0f;

  
            // register in one-by-one mode
            for (int i = 0; i < image_paths.Length; ++i)
            {
                string image_path = image_paths[i];
                byte[] image_buffer = File.ReadAllBytes(image_path);

                sw = Stopwatch.StartNew();

                // The path doubles as the category, and the recognition step checks each
                // prediction against image_path; for i=2 and path images/a.jpg the identity is
                // cat2_images/a.jpg.
                string category_id = image_path;
                string identity_id = String.Format("cat{0}_{1}", i, image_path);
                cur_ret = AI_ExtractFeature(image_buffer, image_buffer.Length, cur_feat);
                // Registration is attempted only if extraction succeeded, and only a fully
                // successful pair is recorded and added into the timing average.
                if (cur_ret == SUCCESS)
                    cur_ret = AI_RegisterID(identity_id, category_id, cur_feat);

                sw.Stop();
                long elapsed = sw.ElapsedMilliseconds;

                if (cur_ret == SUCCESS)
                {
                    identity_ids.Add(identity_id);
                    category_ids.Add(category_id);
                    Buffer.BlockCopy(cur_feat, 0, feat_total, nfeats * feat_length, feat_length);

                    cur_time += elapsed;
                    ++nfeats;
                }

                Console.WriteLine(">>>c#: AI_RegisterID: {0}, identity_id: {1}", cur_ret, identity_id);
            }
            Console.WriteLine(LocalizeExtensions.Localize(">>>c#: 一共注册了{0}/{1}个样本, 平均耗时{2} ms", "PeltaLin.AIModule"), nfeats, image_paths.Length, cur_time / nfeats);

            // Removes every id just registered; the same ids, categories and collected features
            // are then registered again in one batch call.
            for (int i = 0; i < identity_ids.Count; i++)
            {
                cur_ret = AI_DeleteID(identity_ids[i]);
                Console.WriteLine(">>>c#: AI_DeleteID: {0}, identity_id: {1}", cur_ret, identity_ids[i]);
            }

            // register in batch mode
            int id_len = 0;
            int cat_len = 0;

            // id_len and cat_len receive the slot width EncodeStrs chose, which must accompany
            // each buffer into AI_RegisterBatchIDs.
            byte[] identity_id_buffer = Utils.EncodeStrs(identity_ids, ref id_len, ec);
            byte[] category_id_buffer = Utils.EncodeStrs(category_ids, ref cat_len, ec);

            cur_ret = AI_RegisterBatchIDs(identity_id_buffer, id_len, category_id_buffer, cat_len, feat_total, feat_length, identity_ids.Count);


            // perf. batch register
            List<string> perf_identity_ids = new List<string>();
            List<string> perf_category_ids = new List<string>();

            byte[] perf_feat_total = new byte[max_db * feat_length];
            // Synthetic ids are spread over 1000 categories by i % 1000, so id 1234 falls in
            // cat_234.
            int cats = 1000;

            for (int i = 0; i < max_db; ++i)
            {
                int cat = i % cats;
                string category_id = String.Format("cat_{0}", cat);
                string identity_id = String.Format(LocalizeExtensions.Localize("{0}_哈哈{1}", "PeltaLin.AIModule"), category_id, i);

                perf_identity_ids.Add(identity_id);
                perf_category_ids.Add(category_id);
            }

            // elapsed2 times only the string encoding and elapsed3 only the native batch call;
            // perf_feat_total is passed as allocated.
            sw = Stopwatch.StartNew();

            int id_len2 = 0;
            int cats_len2 = 0;
            byte[] perf_identity_id_buffer = Utils.EncodeStrs(perf_identity_ids, ref id_len2, ec);
            byte[] perf_category_id_buffer = Utils.EncodeStrs(perf_category_ids, ref cats_len2, ec);

            sw.Stop();
            float elapsed2 = sw.ElapsedMilliseconds;


            sw = Stopwatch.StartNew();
            cur_ret = AI_RegisterBatchIDs(perf_identity_id_buffer, id_len2, perf_category_id_buffer, cats_len2, perf_feat_total, feat_length, perf_identity_ids.Count);

            sw.Stop();
            float elapsed3 = sw.ElapsedMilliseconds;

            Console.WriteLine(LocalizeExtensions.Localize(">>>c#: {0}张图片批量注册耗时: {1} ms, {2} ms, ret: {3}", "PeltaLin.AIModule"), max_db, elapsed2, elapsed3, cur_ret);


            // count IDs
            int theCount = AI_CountIDs("");
            Console.WriteLine(LocalizeExtensions.Localize("已注册图片数量: {0}", "PeltaLin.AIModule"), theCount);
            Console.WriteLine(">>>c#: AI_CountIDs (all): {0}", AI_CountIDs(""));
            // Indexing [0] here and below assumes at least one image registered successfully in
            // the one-by-one pass.
            Console.WriteLine(">>>c#: AI_CountIDs (cat:{0}): {1}", category_ids[0], AI_CountIDs(category_ids[0]));

            // exists
            Console.WriteLine(">>>c#: AI_CheckIDExists {0}", AI_CheckIDExists("666"));
            Console.WriteLine(">>>c#: AI_CheckIDExists {0}", AI_CheckIDExists(identity_ids[0]));

            // Apply register changes
            sw = Stopwatch.StartNew();
            cur_ret = AI_ApplyChanges();
            sw.Stop();
            Console.WriteLine(LocalizeExtensions.Localize("\n>>>c#: ApplyRegisterChanges:{0}, 耗时:{1}ms", "PeltaLin.AIModule"), cur_ret, sw.ElapsedMilliseconds);

            // recognize
            int test_N = 3;
            float t1 = 0.0f, t2 = 0.0f;
            int n_found = 0;

            for (int i = 0; i < test_N; ++i)
            {
                string image_path = image_paths[i];
                Console.WriteLine("\nfor {0}", image_path);
                byte[] image_buffer = File.ReadAllBytes(image_path);

                sw = Stopwatch.StartNew();
                cur_ret = AI_Recognize(image_buffer, image_buffer.Length, k, max_m, topk_buffer, scores);
                sw.Stop();
                t1 += sw.ElapsedMilliseconds;
                Console.WriteLine(">>>c#: AI_Recognize:{0}, {1}/{2}", cur_ret, i, test_N);

                sw = Stopwatch.StartNew();
                List<string> pred_class = Utils.ParseStrs(topk_buffer, k, max_m, ec);
                sw.Stop();
                t2 += sw.ElapsedMilliseconds;

                bool found = false;
                // found keeps n_found to at most one hit per image, even if the true category
                // fills several of the k slots.
                for (int j = 0; j < k; ++j)
                {
                    Console.WriteLine(LocalizeExtensions.Localize("top-{0}, 预测类别:{1}, 得分:{2}, 实际类别:{3}", "PeltaLin.AIModule"), j, pred_class[j], scores[j], image_path);
                    if(pred_class[j].Equals(image_path))
                    {
                        if (!found)
                            n_found++;
                        found = true;
                    }
                }
            }
            int nImgs = AI_CountIDs("");
            // acc is n_found/test_N, so 2 hits of 3 gives about 0.667; both time averages divide
            // summed milliseconds by test_N.
            Console.WriteLine(LocalizeExtensions.Localize("识别成功:{0}/{1}, acc: {2}, 注册图片数量:{3}, 识别平均耗时: {4} ms, 字符串分割平均耗时: {5} ms", "PeltaLin.AIModule"), n_found, test_N, n_found*1.0/test_N, nImgs, t1/test_N, t2/test_N);

            return 1;
        }
    }
}
