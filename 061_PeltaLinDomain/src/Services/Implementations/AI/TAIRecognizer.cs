using System.Runtime.InteropServices;

namespace PeltaLin.Domain.Services.Implementations.AI
{
    /// <summary>
    /// P/Invoke bindings for the bordered recognizer, which detects product regions before matching
    /// them. AIRecognitionWithBorderCommand calls only this class.
    /// </summary>
    public class TAIRecognizer
    {
        /// <summary>
        /// Relative DLL path. Initialisation points the library at the matching "TAIRecognizer"
        /// folder under the application path.
        /// </summary>
        const string dll_path = @"TAIRecognizer\TAIRecognizer.dll";

        //返回值
        public const int SUCCESS = 1; //成功
        /// <summary>
        /// Same layout as OAIRecognizer, with 1 for success, 0 for not initialised and negatives
        /// for errors. The numbers shift because detector codes are inserted, so codes from the two
        /// libraries must not be mixed.
        /// </summary>
        public const int ErrNotInit = 0; //未初始化
        public const int ErrInitPathInvalid = -1; //初始化文件加压路径错误或初始化文件解压有误
        /// <summary>
        /// Initialisation rejects thread counts outside 1..4.
        /// </summary>
        public const int ErrThreadNumInvalid = -2; //线程数无效错误，1<=num_threads<=4
        public const int ErrConfigInvalid = -3; //配置信息无效，报错原因参照错误日志
        /// <summary>
        /// Detector initialisation failure. It is specific to this library and absent from
        /// OAIRecognizer.
        /// </summary>
        public const int ErrNNDetInitFailed = -4; //产品区域检测器初始化失败
        public const int ErrNNEncInitFailed = -5; //图像特征编码器初始化失败
        public const int ErrDBInvalid = -6; //数据库无效，原因参照错误日志
        /// <summary>
        /// Returned when output or input arrays do not fit the sizes passed in, such as boxes not
        /// matching boxes_num.
        /// </summary>
        public const int ErrRecInputArrInvalid = -7; //输入商品结果数组无效
        public const int ErrImageBad = -8; //无效图片错误
        /// <summary>
        /// Returned when k is too large for the number of learned images.
        /// </summary>
        public const int ErrRecKBad = -9; //传入topk的大小不在合理范围，根据自己的物品才能合理制定topk，检索图片数量应该至少大于topk+2倍的k帧
        /// <summary>
        /// Detection inference failed. It can also come from learning calls, which run the detector
        /// on the given boxes.
        /// </summary>
        public const int ErrNNDetInfErr = -10; //产品区域检测器推理失败
        public const int ErrNNEncInfErr = -11; //图像特征编码器推理失败
        public const int ErrDBSQLFailed = -12; //数据库sql执行失败
        /// <summary>
        /// Online learning refuses new samples after this limit.
        /// </summary>
        public const int ErrReachMaxSampleNum = -13; //达到在线修改样本数量上线
        public const int ErrSaveImageFailed = -14; //保存图像特征失败
        public const int ErrDelImageFailed = -15; //删除图像特征失败
        public const int ErrCreateImgDirFailed = -16; //创建修改图像存储目录失败
        /// <summary>
        /// Offline learning and model updates need the image directory that online changes create.
        /// </summary>
        public const int ErrImgDirNotExists = -17; //修改的图片存储目录不存在
        public const int ErrExDBInvalid = -18; //图片存储数据库无效，原因参照错误日志
        public const int ErrExDBSQLFailed = -19; //执行图片存储数据库操作失败
        public const int ErrUnknow = -20; //未知错误
        /// <summary>
        /// Certificate check failure. It can come from init, learning or sync.
        /// </summary>
        public const int ErrCheckCertFailed = -21; //证书验证错误


        /**************************************************************************
        * @功能         初始化
        * @account      账户（有授权库为授权账号）
        * @root_dir     依赖文件存储目录
        * @num_threads  线程数
        *
        * @return       SUCCESS 成功
        *               ErrNotInit 未初始化
        *               ErrInitPathInvalid 初始化文件加压路径错误或初始化文件解压有误
        *               ErrThreadNumInvalid 线程数无效错误，1 <= num_threads <= 4
        *               ErrConfigInvalid 配置信息无效，报错原因参照错误日志
        *               ErrNNDetInitFailed 产品区域检测器初始化失败
        *               ErrNNEncInitFailed 图像特征编码器初始化失败
        *               ErrDBInvalid 数据库无效，原因参照错误日志
        *               ErrCheckCertFailed 证书验证错误
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_Init")]
        public static extern int AI_Init(string account, string root_dir, int num_threads);


        /**************************************************************************
        * @功能                               商品检测
        * @image_buffer
        * @image_buffer_length               图片大小
        * @k                                 图像检索返回商品类别返回个数，值等于0则不返回商品类别信息
        * @box_threshold                     产品区域检测器检测阀值，只有产品检测器检测置信度大于该阀值的产品才会返回，取值[0, 1]
        * @category_threshold                图像检索返回商品类别置信度阀值，大于该阀值才返回，取值范围[0, 1]，值为0或1时则输出所有检索结果
        * @det_boxes_num                      图像检测产品区域数量结果存储指针
        * @boxes                              图像中产品区域检测结果存储指针
        * @boxes_categories                   图像中产品区域检索商品类别结果存储指针, 可为空，结果按Category输出所有检索结果, 输出的类别按检索置信度大小排序；
        *                                     为空时结果输出按一定规则返回商品类别，按制定规则返回category_threshold=0.01此时只输出一条商品类别
        * @boxes_categories_scores            图像中产品区域检索商品类置信度结果存储指针，可为空，为空时商品类别检索置信度不输出，
        *                                     不为空则输出会覆盖图像检索返回商品类别返回个数k
        * @category_str_length                商品类别字符串长度
        *
        * 图像检索结果输出会根据具体检测图像内容而变化，输出的商品类别为字符串数组结果，字符串数组长度为图像检测区域数量det_boxes_num
        * 乘以k，数组结果为[det_boxes_num][k]，目前只输出*category_score_list前det_boxes_num个结果
        *
        * @return                            SUCCESS 成功
        *                                    ErrNotInit 未初始化
        *                                    ErrRecInputArrInvalid 输入商品结果数组无效
        *                                    ErrImageBad 无效图片错误
        *                                    ErrRecKBad 传入topk的大小不在合理范围，根据自己的物品才能合理制定topk，
        *                                               检索图片数量应该至少大于topk+2倍的k帧
        *                                    ErrNNDetInfErr 产品区域检测器推理失败
        *                                    ErrNNEncInfErr 图像特征编码器推理失败
        *                                    ErrNNDetInfErr 产品区域检测器推理失败
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_Recognize")]
        public static extern int AI_Recognize(byte[] image_buffer, int image_buffer_length, 
            int k, float box_threshold, float category_threshold, ref int det_boxes_num, 
            int[] boxes, byte[] boxes_categories, float[] boxes_categories_scores, int category_str_length);


        /***************************************************************************
        * @功能                       商品在线学习
        * @image_buffer
        * @image_buffer_length       图片大小
        * @boxes                     产品区域检测结果存储指针
        * @categories                商品类别，结构体数组，数量等于boxes_num
        * @boxes_num                 图片中商品区域个数
        * @category_str_length       商品类别字符串长度
        *
        * @return                    SUCCESS 成功
        *                            ErrNotInit 未初始化
        *                            ErrThreadNumInvalid 线程数无效
        *                            ErrImageBad 无效图片错误
        *                            ErrRecInputArrInvalid 输入商品结果数组无效
        *                            ErrNNDetInfErr 产品区域检测器推理失败
        *                            ErrSaveImageFailed 保存图像特征失败
        *                            ErrDBSQLFailed 数据库sql执行失败 
        *                            ErrReachMaxSampleNum 达到在线修改样本数量上线
        *                            ErrCheckCertFailed 证书验证错误
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_LearnOnline")]
        public static extern int AI_LearnOnline(byte[] image_buffer, int image_buffer_length, int[] boxes, byte[] categories, 
            int boxes_num, int category_str_length);


        /***************************************************************************
        * @功能                      商品离线学习
        * @image_buffer
        * @image_buffer_length       图片大小
        * @boxes                     产品区域检测结果存储指针
        * @categories                商品类别，较短的标识即可，例如"4255L|P3B032|穿透皮草嘴嘴PC贴片"，
        *                            可简单设置为"4255L"
        * @boxes_num                 图片中商品区域个数
        * @category_str_length       商品类别字符串长度
        *
        * @return                    SUCCESS 成功
        *                            ErrThreadNumInvalid 线程数无效
        *                            ErrImageBad 无效图片错误
        *                            ErrRecInputArrInvalid 输入商品结果数组无效
        *                            ErrNNDetInfErr 产品区域检测器推理失败
        *                            ErrSaveImageFailed 保存图像特征失败
        *                            ErrImgDirNotExists 修改的图片存储目录不存在，请检查在线修改的图片 是否进行离线学习
        *                            ErrDBSQLFailed 数据库sql执行失败
        *                            ErrExDBInvalid 图片存储数据库无效，原因参照错误日志
        *                            ErrExDBSQLFailed 执行图片存储数据库操作失败
        *                            ErrUnknow 未知错误
        *                            ErrCheckCertFailed 证书验证错误
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_LearnOffline")]
        public static extern int AI_LearnOffline(byte[] image_buffer, int image_buffer_length, int[] boxes, byte[] categories, 
            int boxes_num, int category_str_length);


        /***************************************************************************
        * @功能                删除
        * @image_id            删除目标id
        *
        * @return              SUCCESS 成功
        *                      ErrNotInit 未初始化
        *                      ErrImageBad 无效图片错误, 需要重传图
        *                      ErrDBSQLFailed 数据库sql执行失败
        *                      ErrDelImageFailed 删除图像特征失败
        *                      ErrCreateImgDirFailed 创建修改图像存储目录失败
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_Delete")]
        public static extern int AI_Delete(string image_id);


        /**************************************************************************
        * @功能              更新模型，在线修改、离线修改、删除等操作后需要更新模型才能进行新类型的检测识别
        *
        * @return            SUCCESS 成功
        *                    ErrNotInit 未初始化
        *                    ErrThreadNumInvalid 线程数无效
        *                    ErrNNEncInitFailed 图像特征编码器初始化失败，需要重启应用程序
        *                    ErrImageBad 无效图片错误, 需要重传图
        *                    ErrDBSQLFailed 数据库sql执行失败
        *                    ErrImgDirNotExists 图片存储目录不存在
        *                    ErrDBInvalid 数据库无效，原因参照错误日志
        *                    ErrNNEncInfErr 图像特征编码器推理失败
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_UpdateModel")]
        public static extern int AI_UpdateModel();


        /**************************************************************************
        * @功能              数据同步实现商品类别同步及对应检测库同步
        * @coverage          true表示以云端替换本地，false则以云端和本地数据做合并
        * @same_client_type  true表示会下载pc相同客户端类型的商品类别
        * 
        * @return            SUCCESS 成功
        *                    ErrNotInit 未初始化
        *                    ErrCreateImgDirFailed 创建修改图像存储目录失败
        *                    ErrImgDirNotExists 图片存储目录不存在
        *                    ErrExDBInvalid 图片存储数据库无效，原因参照错误日志
        *                    ErrExDBSQLFailed 执行图片存储数据库操作失败
        *                    ErrCheckCertFailed 证书验证错误
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_SynchronousData")]
        public static extern int AI_SynchronousData(bool coverage, bool same_client_type);


        /**************************************************************************
        * @功能                     获取当前所有已经学习的图像总数量
        * @return                  返回图像总数量
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_GetImageCount")]
        public static extern int AI_GetImageCount();


        /**************************************************************************
        * @功能                     获取当前所有已经学习的图像id和类别
        * @buffer                   输出图像id和类别
        * @imageid_str_length       图像ID和类别存储大小
        * @return                   SUCCESS 成功
        *                           ErrNotInit 未初始化
        *                           ErrDBSQLFailed 数据库sql执行失败
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_GetImageIds")]
        public static extern int AI_GetImageIds(byte[] buffer, int imageid_str_length);

        /**************************************************************************
        * @功能                     释放模型等所有开辟的资源
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_DeInit")]
        public static extern void AI_DeInit();

    }
}
