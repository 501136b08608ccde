/*
 * Carries the inputs for decoding the VIN of an incoming asset: the incoming asset itself plus the
 * make, model, drive train and engine lookup entries, exposed through IVinDecoderCriteria. Each
 * property is backed by a CSLA registered property.
 */
using System;
using Csla;
using FASTER.Application.TableLookup;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class VinDecoderIncomingCriteria : CriteriaBase<VinDecoderIncomingCriteria>, IVinDecoderCriteria
    {

        #region Property Declaration

        public IncomingAsset IncomingAsset
        {
            get { return ReadProperty(IncomingAssetProperty); }
            // Setters use LoadProperty and getters use ReadProperty, so values are stored and read
            // directly, with no authorization checks.
            set { LoadProperty(IncomingAssetProperty, value); }
        }

        public TLMake Make
        {
            get { return ReadProperty(MakeProperty); }
            set { LoadProperty(MakeProperty, value); }
        }

        public TLModel Model
        {
            get { return ReadProperty(ModelProperty); }
            set { LoadProperty(ModelProperty, value); }
        }

        public TLDriveTrain DriveTrain
        {
            get { return ReadProperty(DriveTrainProperty); }
            set { LoadProperty(DriveTrainProperty, value); }
        }

        public TLEngine Engine
        {
            get { return ReadProperty(EngineProperty); }
            set { LoadProperty(EngineProperty, value); }
        }

        #endregion

        #region Property Defintion
        /// <summary>
        /// The lambda lets RegisterProperty take the name from the property it points to.
        /// </summary>
        private static readonly PropertyInfo<IncomingAsset> IncomingAssetProperty = RegisterProperty<IncomingAsset>(c => c.IncomingAsset);
        private static readonly PropertyInfo<TLMake> MakeProperty = RegisterProperty<TLMake>(c => c.Make);
        private static readonly PropertyInfo<TLModel> ModelProperty = RegisterProperty<TLModel>(c => c.Model);
        private static readonly PropertyInfo<TLDriveTrain> DriveTrainProperty = RegisterProperty<TLDriveTrain>(c => c.DriveTrain);
        private static readonly PropertyInfo<TLEngine> EngineProperty = RegisterProperty<TLEngine>(c => c.Engine);
        #endregion

    }
}
