/*
 * Declares the P/Invoke entry points of a native retail image-recognition library, together with
 * the status codes those functions return. SUCCESS is 1, ErrNotInit is 0 and every error is
 * negative. Callers allocate all output byte and float arrays themselves, and feature arrays are
 * sized by AI_GetByteFeatureLength(). Batch and list calls exchange strings as fixed-width slots
 * of m bytes each, which AIRetailUtils packs and unpacks. All engine state lives inside the native
 * library, not in these classes.
 */
using System.Runtime.InteropServices;
using System;

namespace PeltaLin.AIModule.AIRetailUtils
{
    /// <summary>
    /// Only constants and static externs are declared here, so the class holds no managed state and
    /// needs no instance.
    /// </summary>
    public class AIRetailRetrieval
    {
        // 返回状态码
        public const int SUCCESS = 1;                 // 成功

        // Init错误码
        public const int ErrNotInit = 0;              // 使用前未Init
        /// <summary>
        /// A negative result is an error code, so callers compare against these constants rather
        /// than testing for true or false.
        /// </summary>
        public const int ErrInitInvalidConfig = -1;   // Init时为提供模型配置文件路径

        // ApplyChange错误码
        public const int ErrNoRegData = -2;           // 尚未注册数据
        /// <summary>
        /// Shares the -2..-3 range with ErrNoRegData; each code value is unique across all
        /// functions, so one lookup can map any result back to its cause.
        /// </summary>
        public const int ErrImageBad = -3;            // 图像则出错

        // RegisterFeature错误码
        public const int ErrFeatNULL = -4;            // 特征指针为NULL
        public const int ErrNNInitErr = -5;           // 神经网络引擎初始化错误
        public const int ErrNNPreErr = -6;            // 图片预处理错误
        public const int ErrCatOrIDNULL = -7;         // 提供的类别/ID 对应地址为NULL
        /// <summary>
        /// Registration beyond the native capacity returns this code instead of growing storage.
        /// </summary>
        public const int ErrMaxRegNum = -8;           // 超过最大支持的注册数量，目前最大支持20万个注册对象

        // GetIDFeature错误码
        public const int ErrIDNotExists = -9;         // 指定ID不存在
        
        // Recognize 错误码
        public const int ErrShouldApplyChanges = -10; // ApplyChanges
        public const int ErrRecKBad = -11;            // opencv 引擎异常
        /// <summary>
        /// Both -11 and -12 come from Recognize; the constants alone do not tell them apart beyond
        /// their names.
        /// </summary>
        public const int ErrRecMBad = -12;            // opencv 引擎异常
        
        // Init错误码
        public const int ErrInvalidMaxSampleNum = -13;// Init参数错误
        /// <summary>
        /// Together with -13, these are the argument checks that AI_Init can report besides -1.
        /// </summary>
        public const int ErrInvalidThreadNum = -14;   // Init参数错误
        /// <summary>
        /// Returned when registering an ID that is already present, so a single registration does
        /// not overwrite an existing feature.
        /// </summary>
        public const int ErrIDExists = -15;           // 要注册的ID已经存在
        public const int ErrInvalidFeatDim = -16;     // 特征维度不对
        /// <summary>
        /// Catch-all code for failures not covered by the specific values above.
        /// </summary>
        public const int ErrUnknow = -17;             // 系统错误

        /// <summary>
        /// A relative path, so the native loader resolves it against its search locations rather
        /// than a fixed folder. String parameters use DllImport's default ANSI marshalling, so
        /// non-ASCII IDs depend on the system code page.
        /// </summary>
        private const string dll_path = "RetailAI\\PeltalinAI.dll";

        //  初始化：加载模型
        [DllImport(dll_path)]
        public extern static Int32 AI_Init(string config_path, string account, Int32 num_max_samples, Int32 num_threads);

        //  提取图片的特征，得到的特征存放于feature中，feature空间应在AI_GetByteFeatureLength函数中提前分配，返回值为成功或者失败代码
        [DllImport(dll_path)]
        public extern static Int32 AI_ExtractFeature(byte[] image_buffer, Int32 image_buffer_length, byte[] feature);

        // 注册ID，如果ID已经存在不进行插入，需要指定：商品ID，类别ID，提取出的图像特征（长度为：参数2*参数3）
        [DllImport(dll_path)]
        public extern static Int32 AI_RegisterID(string identity_id, string category_id, byte[] feature);

        // 注册多个ID，如果某个id已经存在则忽略，m_id, m_cat分别表示商品ID、类别ID的最大长度，n表示总共注册多少个ID，feature_length表示特征长度
        [DllImport(dll_path)]
        public extern static Int32 AI_RegisterBatchIDs(byte[] identity_ids, Int32 m_id, byte[] category_ids, Int32 m_cat, byte[] features, Int32 feat_length, Int32 n);

        //  得到一个ID已经注册的特征，需要指定商品ID，输出的特征维度固定：AI_GetByteFeatureLength()
        [DllImport(dll_path)]
        public extern static Int32 AI_GetIDFeature(string identity_id, byte[] feature);

        //  删除一个商品ID
        [DllImport(dll_path)]
        public extern static Int32 AI_DeleteID(string identity_id);

        // 删除所有存在的商品
        [DllImport(dll_path)]
        public extern static Int32 AI_DeleteALL();

        //  更新识别引擎注册的商品数据，在第一次完成注册，以及调用AI_RegisterID函数以后需要调用这个函数来更新识别引擎
        [DllImport(dll_path)]
        public extern static Int32 AI_ApplyChanges();

        // 识别图片中的内容，k表示检索的最大数量（k <= AI_CountIDs()）,返回与输入样本最相似的商品的数量
        // score_threshold设置识别阈值，对于小于该阈值的值将不返回，设置为-1将返回topK结果（仅用于检测）实际使用中建议使用默认阈值，可通过 AI_GetThreshold()得到
        [DllImport(dll_path)]
        public extern static Int32 AI_Recognize(byte[] image_buffer, Int32 image_buffer_length, Int32 k, float score_threshold, Int32 m, byte[] topk_categories, float[] topk_scores);

        //  检测某个ID是否存在
        [DllImport(dll_path)]
        public extern static bool AI_CheckIDExists(string identity_id);
        
        //  统计某分类下ID的个数，可以指定为NULL（返回总数）
        [DllImport(dll_path)]
        public extern static Int32 AI_CountIDs(string category_id);

        // 取出某个分类下所有存在（数量为 AI_CountIDs(category_id)）注册商品的 Identity 列表
        [DllImport(dll_path)]
        public extern static Int32 AI_GetIDs(string category_id, byte[] identity_ids, Int32 m);

        // 获取feature的长度，供二进制数据操作参考
        [DllImport(dll_path)]
        public extern static Int32 AI_GetByteFeatureLength();

        // 图像识别的阈值，用于控制阈值，数值越大，阈值要求越严格
        [DllImport(dll_path)]
        public extern static float AI_GetThreshold();
        
        // 反初始化
        [DllImport(dll_path)]
        public extern static void AI_DeInit();

        // 获取当前所使用的模型版本号，buffer空间的长度由size给出
        [DllImport(dll_path)]
        public extern static void AI_GetModelVersion(byte[] version_buffer, Int32 size);

    }
}
