using System.Runtime.InteropServices;

namespace PeltaLin.Domain.Services.Implementations.AI
{
    /// <summary>
    /// P/Invoke bindings for the single-image recognizer library. Its calls take one image with no
    /// boxes, and its return codes differ in number from TAIRecognizer.
    /// </summary>
    public class OAIRecognizer
    {
        /// <summary>
        /// Relative path, resolved by the loader against the process search path. The DLL must sit
        /// in this subfolder.
        /// </summary>
        const string dll_path = @"OAIRecognizer\OAIRecognizer.dll";

        //返回值
        public const int SUCCESS = 1;//成功
        /// <summary>
        /// Positive 1 is success and 0 means not initialised. Every failure is negative, so callers
        /// should compare against SUCCESS and not test for zero.
        /// </summary>
        public const int ErrNotInit = 0;//未初始化
        public const int ErrInitPathInvalid = -1;//初始化文件加压路径错误或初始化文件解压有误
        /// <summary>
        /// This library accepts 1..8 threads, twice TAIRecognizer's limit.
        /// </summary>
        public const int ErrThreadNumInvalid = -2;//线程数无效错误，1<=num_threads<=8
        public const int ErrConfigInvalid = -3;//配置信息无效，报错原因参照错误日志
        public const int ErrNNEncInitFailed = -4;//图像特征编码器初始化失败
        public const int ErrDBInvalid = -5;//数据库无效，原因参照错误日志
        public const int ErrRecInputArrInvalid = -6;//输入商品结果类别数组无效
        public const int ErrImageBad = -7;//无效图片错误
        /// <summary>
        /// Returned when k is too large for the number of learned images.
        /// </summary>
        public const int ErrRecKBad = -8;//传入topk的大小不在合理范围，根据自己的物品才能合理制定topk，检索图片数量应该至少大于topk+2倍的k帧
        public const int ErrNNEncInfErr = -9;//图像特征编码器推理失败
        public const int ErrDBSQLFailed = -10;//数据库sql执行失败
        /// <summary>
        /// Online learning stops once the sample limit is reached.
        /// </summary>
        public const int ErrReachMaxSampleNum = -11;//达到在线修改样本数量上线
        public const int ErrSaveImageFailed = -12;//保存图像特征失败
        public const int ErrDelImageFailed = -13;//删除图像特征失败
        public const int ErrCreateImgDirFailed = -14;//创建修改图像存储目录失败
        /// <summary>
        /// Offline learning depends on the image directory that online changes create.
        /// </summary>
        public const int ErrImgDirNotExists = -15;//修改的图片存储目录不存在
        public const int ErrExDBInvalid = -16;//图片存储数据库无效，原因参照错误日志
        public const int ErrExDBSQLFailed = -17;//执行图片存储数据库操作失败
        public const int ErrUnknow = -18;//未知错误
        /// <summary>
        /// Certificate check failure. It can come from init, learning or sync.
        /// </summary>
        public const int ErrCheckCertFailed = -19;//证书验证错误


        /**************************************************************************
        * @功能         初始化
        * @账号         账户（有授权库为授权账号）
        * @root_dir     依赖文件存储目录
        * @num_threads  线程数
        * 
        * @return       SUCCESS 成功
        *               ErrNotInit 未初始化
        *               ErrInitPathInvalid 初始化文件加压路径错误或初始化文件解压有误
        *               ErrThreadNumInvalid 线程数无效错误，1 <= num_threads <= 8
        *               ErrConfigInvalid 配置信息无效，报错原因参照错误日志
        *               ErrNNEncInitFailed 图像特征编码器初始化失败
        *               ErrDBInvalid 数据库无效，原因参照错误日志
        *               ErrCheckCertFailed 证书验证错误
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_Init")]
        public static extern int AI_Init(string account, string root_dir, int num_threads);



        /***************************************************************************
        * @功能   两图片相识度对比
        * @image_buffer
        * @image_buffer_length               图片大小
        * @k                                 图像检索返回商品类别返回个数，值等于0则不返回商品类别信息
        * @category_threshold                图像检索返回商品类别置信度阀值，大于该阀值才返回，取值范围[0, 1]，值为0或1时则输出所有检索结果
        * @categories                         商品类别结果存储指针, 可为空，结果按Category输出所有检索结果, 输出的类别按检索置信度大小排序；
        *                                     为空时结果输出按一定规则返回商品类别，按制定规则返回category_threshold=0.01此时只输出一条商品类别
        * @scores                             商品类别检索置信度结果存储指针，可为空，为空时商品类别检索置信度不输出，
        *                                     不为空则输出会覆盖图像检索返回商品类别返回个数k
        * @category_str_length               商品类别字符串长度
        *
        * @return                            SUCCESS 成功
        *                                    ErrNotInit 未初始化
        *                                    ErrRecInputArrInvalid 输入商品结果类别数组无效
        *                                    ErrImageBad 无效图片错误
        *                                    ErrRecKBad 传入topk的大小不在合理范围，根据自己的物品才能合理制定topk，
        *                                               检索图片数量应该至少大于topk+2倍的k帧
        *                                    ErrNNEncInfErr 图像特征编码器推理失败
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_Recognize")]
        public static extern int AI_Recognize(byte[] image_buffer, int image_buffer_length,
            int k, float category_threshold, byte[] categories, float[] scores, int category_str_length);


        /***************************************************************************
        * @功能         商品在线学习
        * @image_buffer
        * @image_buffer_length         图片大小
        * @category                   商品类别
        * @category_str_length        商品类别字符串长度
        *
        * @return                     SUCCESS 成功
        *                             ErrNotInit 未初始化
        *                             ErrThreadNumInvalid 线程数无效
        *                             ErrImageBad 无效图片错误
        *                             ErrSaveImageFailed 保存图像特征失败
        *                             ErrDBSQLFailed 数据库sql执行失败
        *                             ErrReachMaxSampleNum 达到在线修改样本数量上线
        *                             ErrCheckCertFailed 证书验证错误
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_LearnOnline")]
        public static extern int AI_LearnOnline(byte[] image_buffer, int image_buffer_length, string category);


        /***************************************************************************
        * @功能       商品离线学习
        * @image_buffer
        * @image_buffer_length       图片大小
        * @category                  商品类别，较短的标识即可，例如"4255L|P3B032|穿透皮草嘴嘴PC贴片"，
        *                            可简单设置为"4255L"
        *
        * @return                    SUCCESS 成功
        *                            ErrThreadNumInvalid 线程数无效
        *                            ErrImageBad 无效图片错误
        *                            ErrSaveImageFailed 保存图像特征失败
        *                            ErrImgDirNotExists 修改的图片存储目录不存在，请检查在线修改的图片 是否进行离线学习
        *                            ErrDBSQLFailed 数据库sql执行失败
        *                            ErrExDBInvalid 图片存储数据库无效，原因参照错误日志
        *                            ErrExDBSQLFailed 执行图片存储数据库操作失败
        *                            ErrUnknow 未知错误
        *                            ErrCheckCertFailed 证书验证错误
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_LearnOffline")]
        public static extern int AI_LearnOffline(byte[] image_buffer, int image_buffer_length, string category);


        /**************************************************************************
        * @功能                  删除
        * @image_id              删除目标id
        *
        * @return                SUCCESS 成功
        *                        ErrNotInit 未初始化
        *                        ErrImageBad 无效图片错误, 需要重传图
        *                        ErrDBSQLFailed 数据库sql执行失败
        *                        ErrDelImageFailed 删除图像特征失败
        *                        ErrCreateImgDirFailed 创建修改图像存储目录失败
        ***************************************************************************/
        [DllImport(dll_path, EntryPoint = "AI_Delete")]
        public static extern int AI_Delete(string image_id);


        /**************************************************************************
        * @功能             更新模型，在线修改、离线修改、删除等操作后需要更新模型才能进行新类型的检测识别
        * @return           SUCCESS 成功
        *                   ErrNotInit 未初始化
        *                   ErrThreadNumInvalid 线程数无效
        *                   ErrNNEncInitFailed 图像特征编码器初始化失败，需要重启应用程序
        *                   ErrImageBad 无效图片错误, 需要重传图
        *                   ErrDBSQLFailed 数据库sql执行失败
        *                   ErrImgDirNotExists 图片存储目录不存在
        *                   ErrDBInvalid 数据库无效，原因参照错误日志
        *                   ErrNNEncInfErr 图像特征编码器推理失败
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
