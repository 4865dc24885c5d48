using System;
using System.Collections.Generic;
using TinyIoC;

public interface IRegularShopModelRepository
{
    List<RegularShopModel> GenerateExistingRegularsModels(IList<RegularCustomer> regularCustomers);
    RegularShopModel GenerateModelForShopId(String id, List<String> retiredNames);
}
