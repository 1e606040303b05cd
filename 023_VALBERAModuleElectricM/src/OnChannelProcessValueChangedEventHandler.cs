namespace VALBERA.Module.ElectricM
{
    /// <summary>
    /// 当电检仪处理项值改变时
    /// </summary>
    public delegate void OnChannelProcessValueChangedEventHandler(ElectricityM electricity);
}
