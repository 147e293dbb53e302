/*
 * Parses store package lists from the associative part of an AMF array: coin and cash offers
 * become PaymentOffer entries, while lives entries stay as strings. Each list is created with the
 * object and filled by appending.
 */
using System;
using Amf;
using System.Collections.Generic;
public class StoreConfigData:BaseData
{

   private List<PaymentOffer> _coins = new List<PaymentOffer>();
   private List<PaymentOffer> _cash = new List<PaymentOffer>();
   private List<string> _lives = new List<string>();

   public StoreConfigData()
   {
   }

   /// <summary>
   /// The lists are appended to, not cleared, so filling the same object twice doubles every list.
   /// </summary>
   protected override void fillData(Amf3Array data)
   {
      string _tempCoins;
      string _tempCrystals;
      string _tempLives;
    
      _tempCoins=(string)data.AssociativeArray["coins_packages"];
      _tempCrystals=(string)data.AssociativeArray["cash_packages"];
      _tempLives=(string)data.AssociativeArray["lives_packages"];
      // The Android-specific coin and cash keys, when present, replace the generic ones. Lives
      // have no such override.
      if(data.AssociativeArray.ContainsKey("coins_packages_android"))
      {
         _tempCoins=(string)data.AssociativeArray["coins_packages_android"];
      }
      if(data.AssociativeArray.ContainsKey("cash_packages_android"))
      {
         _tempCrystals=(string)data.AssociativeArray["cash_packages_android"];
      }
     
      addToOfferList(_coins, _tempCoins);
      addToOfferList(_cash, _tempCrystals);
      addToStringList(_lives, _tempLives);
   }

   /// <summary>
   /// "500-2,1200-4" adds one offer with value "500" and prize "2" and another with value "1200"
   /// and prize "4". Both parts stay strings and any further parts are ignored. An entry without
   /// '-' throws IndexOutOfRangeException.
   /// </summary>
   private void addToOfferList(List<PaymentOffer> list, string data)
   {
      string[] packages=data.Split(',');
      string[] singlePackage;
      PaymentOffer offer;
      foreach(string single in packages)
      {
  
      singlePackage=single.Split('-');
      offer=new PaymentOffer();
      offer.value=singlePackage[0];
      offer.prize=singlePackage[1];
      list.Add(offer);
      }
      

   }

   
   /// <summary>
   /// Each comma-separated entry is added as is, without parsing.
   /// </summary>
   private void addToStringList(List<string> list, string data)
   {
      string[] packages=data.Split(',');

      foreach(string single in packages)
      {
    
      list.Add(single);
      }
      

   }
   public List<PaymentOffer> Coins
   {
      get
      {
         return _coins;
      }
   }

   public List<PaymentOffer> Cash
   {
      get
      {
         return _cash;
      }
   }

   public List<string> Lives
   {
      get
      {
         return _lives;
      }
   }
}
