namespace PeltaLin.Domain.Objects {
   /// <summary>
   /// The thousands digit matches the AIScanEmun value: 1xxx with Scan=1, 2001 with Replace=2, 3xxx
   /// with Delete=3, 8001 with PaySuccess=8.
   /// </summary>
   public enum AIScanOperateEmun {
        //接口调通
        CheckService = 1001,
        //截图
        TakeImage = 1002,
        //图像处理
        ProcessImage = 1003,
        //切图
        CutImage = 1004,
        //扫描开始
        ScanStart = 1005,
        //扫描结果
        ScanResult = 1006,
        //扫描结果映射商品
        ScanResultMappingProduct = 1007,
        //图像画框
        ImageDrawingRect = 1008,
        //点单加购物车开始
        ProductAddCarStart = 1009,
        //点单加购物车结束
        ProductAddCarEnd = 1010,
        //替换某条数据
        ProductReplace = 2001,
        //从购物车删除
        DeleteFromShopingcar = 3001,
        //从扫描结果删除
        DeleteFromScan = 3002,
        //从临时数据删除
        DeleteFromTemp = 3003,
        //学习按钮
        StudyProduct = 4001,
        //学习页面删除
        StudyDeleteProduct = 5001,
        //重新图像读取开始
        ReScanStart = 6001,
        //清除
        ScanAllClear = 7001,
        //单条删除
        ScanClear = 7002,
        //支付成功
        PaySuccess = 8001
    }
}
