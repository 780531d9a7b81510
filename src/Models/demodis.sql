CREATE TABLE `usuarios` (
  `idusuario` int NOT NULL,
  `idcliente` int,
  `usuario` varchar(255),
  `pwd` varchar(255),
  `status` tinyint,
  `nombre` varchar(255),
  `apepat` varchar(255),
  `apemat` varchar(255),
  `fechacreacion` datetime,
  `pcliente` tinyint,
  `pfacturacion` tinyint,
  `pnomina` tinyint,
  `pretenciones` tinyint,
  `pcatalogos` tinyint,
  `padministracion` tinyint,
  `pusuarios` tinyint,
  `pvalidacion` tinyint,
  `pcancelacion` tinyint,
  `pcuentaspagar` tinyint,
  PRIMARY KEY (`idusuario`)
);

CREATE TABLE `timbres` (
  `idtimbre` bigint NOT NULL,
  `idcliente` bigint,
  `rfcemisor` varchar(255),
  `rfcreceptor` varchar(255),
  `razonsocialreceptor` varchar(255),
  `uuid` varchar(255),
  `fecha` date,
  `hora` time,
  `total` double,
  `serie` varchar(255),
  `folio` bigint,
  `fechatimbrado` datetime,
  `sello` text,
  `datosadicionales` text,
  `receptorhash` varchar(255),
  `status` tinyint,
  `tipo` varchar(255),
  `fechacancelada` datetime,
  `tipocomprobante` varchar(255),
  `folios` varchar(255),
  `foliointerno` varchar(255),
  `opcbusquedaint` int,
  `opcbusquedaint2` int,
  `idpac` tinyint,
  PRIMARY KEY (`idtimbre`)
);

CREATE TABLE `timbresnomina` (
  `idtimbre` int NOT NULL,
  `numempleado` varchar(255),
  `curp` varchar(255),
  `empleado` varchar(255),
  `puesto` varchar(255),
  `fechapago` date,
  `fechainicialpago` date,
  `fechafinalpago` date,
  `idempleado` int,
  `statusnomina` int,
  `observaciones` varchar(255),
  `version` double,
  PRIMARY KEY (`idtimbre`)
);

CREATE TABLE `timbres_xml` (
  `idtimbre` int NOT NULL,
  `xml` longblob,
  `addenda` longblob,
  `acusecancelacion` longblob,
  PRIMARY KEY (`idtimbre`)
);

CREATE TABLE `providentregistroid` (
  `idregistro` int NOT NULL AUTO_INCREMENT,
  `idprovident` int,
  `fecharegistro` datetime,
  `numerodocumentos` int,
  `idcliente` int,
  `statusoperacion` tinyint,
  `statusenvio` tinyint,
  `fecharespuestaok` datetime,
  `numerodocumentosprov` int,
  `semana` varchar(255),
  PRIMARY KEY (`idregistro`)
);
