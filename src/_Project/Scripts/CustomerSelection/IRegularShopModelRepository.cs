/*
 * Builds regular shop models, either one per existing regular customer or one for a shop id with a
 * list of retired names.
 */
using System;
using System.Collections.Generic;

public interface IRegularShopModelRepository
{
    List<RegularShopModel> GenerateExistingRegularsModels(IList<RegularCustomer> regularCustomers);
    RegularShopModel GenerateModelForShopId(String id, List<String> retiredNames);
}
